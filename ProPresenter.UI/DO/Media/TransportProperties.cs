using Pro.Common.Components;
using Pro.Common.Time;
using Pro.ssAPI;

namespace ProPresenter.DO.Media
{
    /// <summary>How media plays: what it does at its end, how often or how long it loops.</summary>
    public class TransportProperties : NotifyPropertyChangedBase
    {
        private PlaybackBehaviorType _playbackBehaviorType;
        private int _loopCount = 1;
        private TimeSlice _loopTime;

        public PlaybackBehaviorType PlaybackBehaviorType
        {
            get => _playbackBehaviorType;
            set => SetValue(nameof(PlaybackBehaviorType), ref _playbackBehaviorType, value);
        }

        public int LoopCount
        {
            get => _loopCount;
            set => SetValue(nameof(LoopCount), ref _loopCount, value);
        }

        public TimeSlice LoopTime
        {
            get => _loopTime;
            set => SetValue(nameof(LoopTime), ref _loopTime, value);
        }
    }
}
