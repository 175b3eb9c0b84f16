using ProPresenter.DO.Presentation;

namespace ProPresenter.Controller.Triggering
{
    /// <summary>How a slide is triggered: from which presentation, and whether to skip its actions and media.</summary>
    public record SlideTriggerOptions(bool SkipActions, bool SkipMedia, PresentationBase Presentation)
    {
        /// <summary>Options of a slide triggered from the editor: shown even when disabled, if asked; without going on to the next.</summary>
        public SlideTriggerOptions(bool overrideEnable, bool suppressGoToNext) : this(false, false, null)
        {
            OverrideEnable = overrideEnable;
            SuppressGoToNext = suppressGoToNext;
        }

        public bool OverrideEnable { get; init; }

        public bool SuppressGoToNext { get; init; }
    }
}
