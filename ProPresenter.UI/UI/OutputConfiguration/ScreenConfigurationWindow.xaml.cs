/*
 * Screen configuration window: the constructor binds it to an IScreenConfigVM, and each button or
 * list handler turns a UI event into one of that view model's commands, covering undo, arrangement
 * type, identify, and assigning or unassigning a device. Closing only hides the window, so the
 * same instance and view model are shown again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Pro.UI.Utility;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.OutputConfiguration
{
    /// <summary>The screen configuration window (screens menu, Configure Screens); it hides on close.</summary>
    public partial class ScreenConfigurationWindow : Window
    {
        public ScreenConfigurationWindow(IScreenConfigVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            Activated += (s, e) => ViewModel.GotFocusCommand.Invoke();
        }

        private IScreenConfigVM ViewModel => (IScreenConfigVM)DataContext;

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void OnUndo(object sender, RoutedEventArgs e) => ViewModel.OutputConfiguration.UndoStack.Undo();

        private void OnChangeType(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold a ScreenArrangementType member name as a string; any
            // other Tag makes Enum.Parse throw.
            var type = Enum.Parse<ScreenArrangementType>((string)((Button)sender).Tag);
            ViewModel.ChangeArrangementTypeCommand.Invoke(type);
        }

        private void OnIdentify(object sender, RoutedEventArgs e)
        {
            ViewModel.IdentifyScreenCommand.Invoke(DevicesList.SelectedItem as PhysicalDevice);
        }

        private void OnUnassign(object sender, RoutedEventArgs e)
        {
            ViewModel.AssignDeviceCommand.Invoke(new DeviceCommandParameter { Mode = AssignDeviceMode.Unassign, TargetScreen = (Screen)((FrameworkElement)sender).DataContext });
        }

        private void OnDeviceChosen(object sender, SelectionChangedEventArgs e)
        {
            // Only a single newly added device counts, and no command is sent when the screen
            // already has that device, so re-selecting the current device or clearing the
            // selection changes nothing.
            if (e.AddedItems.Count == 1 && ((FrameworkElement)sender).DataContext is Screen screen && e.AddedItems[0] is DeviceBase device && screen.OutputDevice != device)
            {
                ViewModel.AssignDeviceCommand.Invoke(new DeviceCommandParameter { Device = device, Mode = AssignDeviceMode.Assign, TargetScreen = screen });
            }
        }
    }
}
