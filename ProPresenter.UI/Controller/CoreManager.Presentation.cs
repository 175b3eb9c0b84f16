namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private SlideTriggeredAction _slideTriggered;
        private SlideClearedAction _slideCleared;
        private bool _slideEventsHooked;

        /// <summary>A slide went on the outputs (ActiveSlide changed to it).</summary>
        public event SlideTriggeredAction SlideTriggered
        {
            add
            {
                HookSlideEvents();
                _slideTriggered += value;
            }
            remove => _slideTriggered -= value;
        }

        /// <summary>The slide layer was cleared (ActiveSlide became null).</summary>
        public event SlideClearedAction SlideCleared
        {
            add
            {
                HookSlideEvents();
                _slideCleared += value;
            }
            remove => _slideCleared -= value;
        }

        private void HookSlideEvents()
        {
            if (_slideEventsHooked)
            {
                return;
            }
            _slideEventsHooked = true;
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(ActiveSlide))
                {
                    return;
                }
                if (ActiveSlide != null)
                {
                    _slideTriggered?.Invoke(ActiveSlide);
                }
                else
                {
                    _slideCleared?.Invoke();
                }
            };
        }
    }
}
