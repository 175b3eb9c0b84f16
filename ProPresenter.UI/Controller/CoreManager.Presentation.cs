using System.Linq;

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

        private ProPresenter.DO.Cues.ProPresenterCue _activeSlideParent;
        private Pro.DO.Transitions.TransitionParameters _foregroundTransition;

        /// <summary>The playlist item whose slide is on the outputs.</summary>
        public ProPresenter.DO.Cues.ProPresenterCue ActiveSlideParent
        {
            get => _activeSlideParent;
            set => SetValue(nameof(ActiveSlideParent), ref _activeSlideParent, value);
        }

        /// <summary>The global transition of slides that have none of their own.</summary>
        public Pro.DO.Transitions.TransitionParameters ForegroundTransition
        {
            get => _foregroundTransition;
            set => SetValue(nameof(ForegroundTransition), ref _foregroundTransition, value);
        }

        /// <summary>The next item of the active playlist that isn't hidden; null at its end.</summary>
        public ProPresenter.DO.Cues.ProPresenterCue NextPresentation => AdjacentItem(1);

        /// <summary>The previous item of the active playlist that isn't hidden; null at its start.</summary>
        public ProPresenter.DO.Cues.ProPresenterCue PreviousPresentation => AdjacentItem(-1);

        /// <summary>Makes the slide the active one, after the slides moved.</summary>
        public void ResetActiveSlide(ProPresenter.DO.Arrangements.ArrangedCue slide)
        {
            ActiveSlide = slide;
        }

        private ProPresenter.DO.Cues.ProPresenterCue AdjacentItem(int step)
        {
            var items = ActiveLibraryPlaylist?.Where(c => !c.IsHidden || c == ActivePlaylistItem).ToList();
            var index = items?.IndexOf(ActivePlaylistItem) ?? -1;
            return index < 0 ? null : items.ElementAtOrDefault(index + step);
        }
    }
}
