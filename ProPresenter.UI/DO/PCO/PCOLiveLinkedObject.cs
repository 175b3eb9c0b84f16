/*
 * A linked shape fill that holds a theme and a countdown kind for the PCO Live countdown. Each of
 * its two properties is set through the base class's Change, with a lambda that sets the property
 * again.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.DO.PCO
{
    /// <summary>A shape fill that shows the PCO Live countdown of the active plan.</summary>
    public class PCOLiveLinkedObject : LinkedObjectBase, ILinkedFillObject
    {
        private PCOLiveTheme _theme;
        private PCOLiveCountdownType _countdownType;

        /// <summary>
        /// With no arguments the fill keeps the enums' defaults, Light and Service, which are their
        /// first members.
        /// </summary>
        public PCOLiveLinkedObject()
        {
        }

        public PCOLiveLinkedObject(PCOLiveTheme theme, PCOLiveCountdownType countdownType)
        {
            _theme = theme;
            _countdownType = countdownType;
        }

        public override LinkedFillType LinkedFillType => LinkedFillType.PCOLive;

        public PCOLiveTheme Theme
        {
            get => _theme;
            set => Change(ref _theme, value, v => Theme = v);
        }

        public PCOLiveCountdownType CountdownType
        {
            get => _countdownType;
            set => Change(ref _countdownType, value, v => CountdownType = v);
        }
    }
}
