/*
 * Delegate signatures: one handler receives an arranged slide, the other takes no arguments.
 */
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller
{
    public delegate void SlideTriggeredAction(ArrangedCue slide);

    public delegate void SlideClearedAction();
}
