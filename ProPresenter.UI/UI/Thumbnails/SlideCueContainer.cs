using ProPresenter.DO.Cues;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.Thumbnails
{
    /// <summary>A mask (a slide cue) in the mask editor's slide list.</summary>
    public class SlideCueContainer : SlideContainerBase
    {
        public SlideCueContainer(SlideCue cue) : base((CustomSlide)cue.SlideAction.Slide)
        {
            Cue = cue;
        }

        public SlideCue Cue { get; }
    }
}
