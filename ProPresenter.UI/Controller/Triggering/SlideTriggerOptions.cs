using ProPresenter.DO.Presentation;

namespace ProPresenter.Controller.Triggering
{
    /// <summary>How a slide is triggered: from which presentation, and whether to skip its actions and media.</summary>
    public record SlideTriggerOptions(bool SkipActions, bool SkipMedia, PresentationBase Presentation);
}
