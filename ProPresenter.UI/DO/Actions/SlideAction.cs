using ProPresenter.DO.Slide;

namespace ProPresenter.DO.Actions
{
    /// <summary>The action of a slide cue: showing its slide.</summary>
    public class SlideAction
    {
        public SlideBase Slide { get; set; }
    }
}
