using Pro.DO.Transitions;
using ProPresenter.Controller.Playback;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private ProPresenterCue _activePlaylistItem;
        private PresentationBase _activePresentation;
        private TransitionParameters _bibleTransition;

        public ActiveCueCollection ActiveSlides { get; } = new ActiveCueCollection();

        /// <summary>The library or playlist item whose presentation is open.</summary>
        public ProPresenterCue ActivePlaylistItem
        {
            get => _activePlaylistItem;
            set => SetValue(nameof(ActivePlaylistItem), ref _activePlaylistItem, value);
        }

        /// <summary>The presentation the slide on the outputs came from.</summary>
        public PresentationBase ActiveSlidePresentation
        {
            get => _activePresentation;
            set => SetValue(nameof(ActiveSlidePresentation), ref _activePresentation, value);
        }

        /// <summary>The transition of Bible slides.</summary>
        public TransitionParameters BibleTransition
        {
            get => _bibleTransition;
            set => SetValue(nameof(BibleTransition), ref _bibleTransition, value);
        }
    }
}
