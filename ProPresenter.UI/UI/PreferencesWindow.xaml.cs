/*
 * Preferences window bound to an IPreferencesVM, which learns the window's visibility through
 * IsWindowOpen. Closing never disposes the window. If the network password check fails, it
 * switches to the Network tab and stays open. Otherwise it hides and writes each preferences
 * area's settings file.
 */
using System.ComponentModel;
using System.Windows;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The preferences window, bound to the preferences VM; it hides on close, saving the settings (once the network passwords pass), and shows again.</summary>
    public partial class PreferencesWindow : Window
    {
        public PreferencesWindow(IPreferencesVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // Follows every show and hide, including the hide done in OnClosing.
            IsVisibleChanged += (s, e) => viewModel.IsWindowOpen = IsVisible;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            var viewModel = (IPreferencesVM)DataContext;
            if (!viewModel.NetworkPreferenceVM.ValidatePassword())
            {
                // The tab index is the enum member's position, so PreferencesTab's order must
                // match the window's tab order.
                viewModel.SelectedTab = (int)PreferencesTab.NetworkTab;
                return;
            }
            Hide();
            DO.Preferences.Advanced.Settings.UpdateSettingsFile();
            DO.Preferences.Display.Settings.UpdateSettingsFile();
            DO.Preferences.General.Settings.UpdateSettingsFile();
            DO.Preferences.Import.Settings.UpdateSettingsFile();
            DO.Preferences.Network.Settings.UpdateSettingsFile();
            DO.Preferences.Services.Settings.UpdateSettingsFile();
            DO.Preferences.Sync.Settings.UpdateSettingsFile();
            DO.Preferences.Communications.Settings.UpdateSettingsFile();
            DO.Preferences.Layout.Settings.UpdateSettingsFile();
        }
    }
}
