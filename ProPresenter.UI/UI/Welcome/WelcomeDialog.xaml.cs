/*
 * Turns selection changes in the wizard's two device pickers into assignment commands on the
 * screen setup view model. It keeps the window reusable by hiding it instead of closing it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Pro.UI.Utility;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.UI.OutputConfiguration;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.Welcome
{
    /// <summary>The welcome wizard; it hides on close so that it can be shown again.</summary>
    public partial class WelcomeDialog : Window
    {
        public WelcomeDialog()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // In WPF a closed window cannot be shown again, so the close is cancelled after the
            // base call and the window is hidden instead.
            e.Cancel = true;
            Hide();
        }

        private void OnAudienceDevice(object sender, SelectionChangedEventArgs e) => Assign("AssignAudienceDeviceCommand", e);

        private void OnStageDevice(object sender, SelectionChangedEventArgs e) => Assign("AssignStageDeviceCommand", e);

        private void Assign(string command, SelectionChangedEventArgs e)
        {
            var vm = ((IWelcomeVM)DataContext).ScreenSetupVM;
            // Acts only when exactly one item was added and it is a DeviceBase, so deselection or
            // a multi-item add does nothing. DataContext must be an IWelcomeVM, or the cast
            // throws.
            if (e.AddedItems.Count == 1 && e.AddedItems[0] is DeviceBase device)
            {
                // The command string only chooses audience or stage; any string other than the
                // audience name is treated as stage.
                var audience = command == "AssignAudienceDeviceCommand";
                var parameter = new DeviceCommandParameter { Device = device, Mode = AssignDeviceMode.Assign, TargetScreen = audience ? vm.AudienceScreen : vm.StageScreen };
                (audience ? vm.AssignAudienceDeviceCommand : vm.AssignStageDeviceCommand).Invoke(parameter);
            }
        }
    }
}
