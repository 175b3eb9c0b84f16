/*
 * Holds bindable playback settings for a media item, each raising a change through the shared
 * base. Out point and in-out duration are derived: an unmarked out point follows the end point,
 * and the duration is out minus in, so setting the end, in or out point also names the derived
 * properties that depend on it.
 */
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
    

        private double _playRate = 1;
        private TimeSlice _inPoint;
        private TimeSlice _outPoint;
        private TimeSlice _endPoint;
        private bool _shouldFadeIn;
        private bool _shouldFadeOut;
        private TimeSlice _fadeIn;
        private TimeSlice _fadeOut;

        public double PlayRate
        {
            get => _playRate;
            set => SetValue(nameof(PlayRate), ref _playRate, value);
        }

        /// <summary>The media's length (set when its metadata is read).</summary>
        public TimeSlice EndPoint
        {
            get => _endPoint;
            // OutPoint and InOutDuration are named too because both read EndPoint.
            set => SetValue(nameof(EndPoint), ref _endPoint, value, null, true, nameof(OutPoint), nameof(InOutDuration));
        }

        public TimeSlice InPoint
        {
            get => _inPoint;
            // Only InOutDuration depends on the in point.
            set => SetValue(nameof(InPoint), ref _inPoint, value, null, true, nameof(InOutDuration));
        }

        /// <summary>Where play ends: the end point unless one was marked.</summary>
        public TimeSlice OutPoint
        {
            // Zero means unmarked, so an out point of exactly zero can't be stored, and setting
            // Zero clears the mark.
            get => _outPoint == TimeSlice.Zero ? EndPoint : _outPoint;
            set => SetValue(nameof(OutPoint), ref _outPoint, value, null, true, nameof(InOutDuration));
        }

        /// <summary>
        /// With end 30 s and in 5 s, an unmarked out gives 25 s; marking out at 20 s gives 15 s.
        /// </summary>
        public TimeSlice InOutDuration => OutPoint - InPoint;

        public bool ShouldFadeIn
        {
            get => _shouldFadeIn;
            set => SetValue(nameof(ShouldFadeIn), ref _shouldFadeIn, value);
        }

        public bool ShouldFadeOut
        {
            get => _shouldFadeOut;
            set => SetValue(nameof(ShouldFadeOut), ref _shouldFadeOut, value);
        }

        public TimeSlice FadeIn
        {
            get => _fadeIn;
            set => SetValue(nameof(FadeIn), ref _fadeIn, value);
        }

        public TimeSlice FadeOut
        {
            get => _fadeOut;
            set => SetValue(nameof(FadeOut), ref _fadeOut, value);
        }
    }
}
