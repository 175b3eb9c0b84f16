using Pro.DO.Transitions;
using ProPresenter.DO.Presentation;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private PresentationBase _activePresentation;
        private TransitionParameters _bibleTransition;

        private ActiveCueCollection _activeSlides;

        /// <summary>The slides on the outputs now (the primary one is ActiveSlide).</summary>
        public ActiveCueCollection ActiveSlides => _activeSlides ??= new ActiveCueCollection(this);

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
