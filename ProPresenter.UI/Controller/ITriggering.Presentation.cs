/*
 * Declares stepping the outputs to the next or previous slide.
 */
namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        void TriggerNextSlide();
        void TriggerPreviousSlide();
    }
}
