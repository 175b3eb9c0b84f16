using System;
using Pro.DO.Triggering;

namespace ProPresenter.DO.Cues
{
    /// <summary>An item of a library or playlist.</summary>
    public abstract class ProPresenterCue : Cue, ICloneable
    {
        private bool _isHidden;

        /// <summary>Hidden items are left out of the playlist's list until shown again.</summary>
        public bool IsHidden
        {
            get => _isHidden;
            set => SetValue(ref _isHidden, value, nameof(IsHidden));
        }

        public virtual CueType Type => CueType.Media;

        /// <summary>A copy with an ID of its own.</summary>
        public virtual object Clone()
        {
            var clone = (ProPresenterCue)MemberwiseClone();
            clone.ID = Guid.NewGuid();
            return clone;
        }
    }
}
