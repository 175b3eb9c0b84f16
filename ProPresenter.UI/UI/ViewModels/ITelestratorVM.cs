/*
 * Telestrator view model members: the active arranged cue and a command that triggers a given cue.
 */
using ProPresenter.DO.Arrangements;
using Pro.UI.Components;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ITelestratorVM
    {
        ArrangedCue ActiveSlide { get; }
        ICommand<ArrangedCue> TriggerSlideCommand { get; }
    }
}
