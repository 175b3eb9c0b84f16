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
            // Once this dialog's loop has ended: quitting hands the installer to Entry, which runs it.
            Dispatcher.BeginInvoke(() => Application.Current.MainWindow?.Close());
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
