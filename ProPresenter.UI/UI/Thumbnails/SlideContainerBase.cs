using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.Thumbnails
{
    /// <summary>An item of an editor's slide list: the slide and what holds it.</summary>
    public abstract class SlideContainerBase
    {
        protected SlideContainerBase(CustomSlide slide)
        {
            Slide = slide;
        }

        public CustomSlide Slide { get; }
    }
}
