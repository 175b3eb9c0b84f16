/*
 * Adds a command that takes the ArrangedCue to trigger.
 */
using Pro.UI.Components;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationVM
    {
        ICommand<ArrangedCue> TriggerSlideCommand { get; }
    }
}
