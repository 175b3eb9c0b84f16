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

        /// <summary>Options of a slide triggered from the presentation view: with its actions or not, from the item's presentation (null: the one it is in).</summary>
        public SlideTriggerOptions(bool triggerActions, bool suppressGoToNext, PresentationBase presentation, ProPresenter.DO.Cues.ProPresenterCue playlistItem, Pro.DO.Transitions.TransitionParameters transition, ProPresenter.DO.Arrangements.Arrangement arrangement) : this(!triggerActions, false, presentation)
        {
            SuppressGoToNext = suppressGoToNext;
        }
    }
}
