using System.ComponentModel;
using System.Windows;

namespace ProPresenter.UI.Updates
{
    /// <summary>The download of an update, with cancel, then install: the installer runs once the program has quit.</summary>
    public partial class DownloadUpdate : Window
    {
        public DownloadUpdate()
        {
            InitializeComponent();
        }

        private void OnCancel(object sender, RoutedEventArgs e) => Hide();

        private void OnInstall(object sender, RoutedEventArgs e)
        {
            Hide();
            Application.Current.MainWindow?.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
