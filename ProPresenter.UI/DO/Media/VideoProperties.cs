using Pro.Common.Components;
using Pro.Common.Time;

namespace ProPresenter.DO.Media
{
    /// <summary>A video's own settings: soft loop and what it shows at its end.</summary>
    public class VideoProperties : NotifyPropertyChangedBase
    {
        private bool _softLoop;
        private TimeSlice _softLoopDuration;
        private EndBehaviorType _endBehavior;

        public bool SoftLoop
        {
            get => _softLoop;
            set => SetValue(nameof(SoftLoop), ref _softLoop, value);
        }

        /// <summary>How long the cross-fade of a soft loop lasts.</summary>
        public TimeSlice SoftLoopDuration
        {
            get => _softLoopDuration;
            set => SetValue(nameof(SoftLoopDuration), ref _softLoopDuration, value);
        }

        public EndBehaviorType EndBehavior
        {
            get => _endBehavior;
            set => SetValue(nameof(EndBehavior), ref _endBehavior, value);
        }
    }
}
