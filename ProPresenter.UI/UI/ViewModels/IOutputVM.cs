/*
 * Adds to IOutputVM parameterless commands to clear slide, background, props, audio, messages and
 * announcement, show the logo, and toggle stage-only slides and the audience and stage screens;
 * TriggerClearGroupCommand instead takes the ClearGroup to apply.
 */
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.ClearGroups;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IOutputVM
    {
        ICommand ClearSlideCommand { get; }
        ICommand ClearBackgroundCommand { get; }
        ICommand ClearPropsCommand { get; }
        ICommand ClearAudioCommand { get; }
        ICommand ClearMessagesCommand { get; }
        ICommand ClearAnnouncementCommand { get; }
        ICommand DisplayLogoCommand { get; }
        ICommand ToggleSlideOnStageDisplayOnlyCommand { get; }
        ICommand ToggleAudienceScreensCommand { get; }
        ICommand ToggleStageScreensCommand { get; }
        ICommand<ClearGroup> TriggerClearGroupCommand { get; }
    }
}
