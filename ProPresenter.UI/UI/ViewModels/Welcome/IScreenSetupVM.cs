/*
 * Holds the audience and stage screens and a command that assigns a device to each. WelcomeDialog
 * builds the DeviceCommandParameter, targeting the matching screen. Initialize, FinalizeSetup and
 * ResetSelection are the page's setup and teardown calls.
 */
using Pro.UI.Components;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.UI.OutputConfiguration;

namespace ProPresenter.UI.ViewModels.Welcome
{
    public interface IScreenSetupVM
    {
        Screen AudienceScreen { get; }

        Screen StageScreen { get; }

        ICommand<DeviceCommandParameter> AssignAudienceDeviceCommand { get; }

        ICommand<DeviceCommandParameter> AssignStageDeviceCommand { get; }

        void Initialize();

        void FinalizeSetup();

        void ResetSelection();
    }
}
