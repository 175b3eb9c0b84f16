/*
 * Holds the loop settings: a behaviour, a time and a count that starts at 1. The time and the
 * count raise change notifications through SetValue; PlaybackBehavior is a plain property and
 * raises none.
 */
using Pro.Common.Components;
using Pro.Common.Time;
using Pro.ssAPI;

namespace ProPresenter.UI.MediaLibrary
{
    /// <summary>The loop dialog's content: how often or how long media loops.</summary>
    public class PlaybackLoop : NotifyPropertyChangedBase
    {
        private TimeSlice _playlbackTime;
        private int _playlbackCount = 1;

        public PlaybackBehaviorType PlaybackBehavior { get; set; }

        public TimeSlice PlaylbackTime
        {
            get => _playlbackTime;
            set => SetValue(nameof(PlaylbackTime), ref _playlbackTime, value);
        }

        public int PlaylbackCount
        {
            get => _playlbackCount;
            set => SetValue(nameof(PlaylbackCount), ref _playlbackCount, value);
        }
    }
}
