using System.ComponentModel;
using System.Windows;
using ProPresenter.UI.MediaLibrary;

namespace ProPresenter.UI
{
    /// <summary>Bound to the media store VM; it hides on close and shows again.</summary>
    public partial class DownloadManagerWindow : Window
    {
        public DownloadManagerWindow(MediaStoreVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
