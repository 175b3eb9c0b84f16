using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ProPresenter.DO.Resi;

namespace ProPresenter.UI.Capture
{
    /// <summary>The capture settings: the screen, the destination and its settings; kept and shown again, so it hides on close.</summary>
    public partial class CaptureSettingsWindow : Window
    {
        public CaptureSettingsWindow()
        {
            InitializeComponent();
        }

        /// <summary>Choosing an encoder profile runs the Resi VM's command, which also takes its encoding.</summary>
        private void ProfileBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ProfileBox.SelectedItem is IEncoderProfile profile && ProfileBox.DataContext is ViewModels.IResiCaptureVM vm)
            {
                vm.ResiSelectEncoderProfileCommand.Execute(profile);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
