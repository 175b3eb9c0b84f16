using System.ComponentModel;
using System.Windows;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The preferences window, bound to the preferences VM; it hides on close, saving the settings, and shows again.</summary>
    public partial class PreferencesWindow : Window
    {
        public PreferencesWindow(IPreferencesVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            IsVisibleChanged += (s, e) => viewModel.IsWindowOpen = IsVisible;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
            Advanced.Settings.UpdateSettingsFile();
            Display.Settings.UpdateSettingsFile();
            General.Settings.UpdateSettingsFile();
            Import.Settings.UpdateSettingsFile();
            Network.Settings.UpdateSettingsFile();
            Services.Settings.UpdateSettingsFile();
            Sync.Settings.UpdateSettingsFile();
            Communications.Settings.UpdateSettingsFile();
            Layout.Settings.UpdateSettingsFile();
        }
    }
}
