/*
 * Declares triggering an arranged slide with trigger options and an int index.
 */
using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        void TriggerSlide(ArrangedCue slide, SlideTriggerOptions options, int index);
    }
}
