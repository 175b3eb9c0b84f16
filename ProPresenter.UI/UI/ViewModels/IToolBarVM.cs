/*
 * Toolbar state: whether audience and stage output are enabled, the live look, the look
 * collection, and a command that triggers a look.
 */
using System.Windows.Input;
using ProPresenter.DO.Looks;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IToolBarVM
    {
        bool IsAudienceEnabled { get; }
        bool IsStageEnabled { get; }
        LiveAudienceLook LiveLook { get; }
        AudienceLookCollection Looks { get; }
        ICommand TriggerLookCommand { get; }
    }
}
