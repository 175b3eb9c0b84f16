using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller
{
    public static class TriggeringExtensions
    {
        /// <summary>Shows the slide on the slide layer; a disabled slide only when the options override it.</summary>
        public static void TriggerSlide(this ITriggering triggering, ArrangedCue slide, SlideTriggerOptions options)
        {
            if (slide == null || (!slide.IsEnabled && !options.OverrideEnable))
            {
                return;
            }
            triggering.TriggerSlide(slide, options, 0);
        }
    }
}
