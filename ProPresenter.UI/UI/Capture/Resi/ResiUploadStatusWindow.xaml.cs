using System.ComponentModel;
using System.Windows;

namespace ProPresenter.UI.Capture.Resi
{
    /// <summary>Uploading to Resi; kept and shown again, so it hides on close.</summary>
    public partial class ResiUploadStatusWindow : Window
    {
        public ResiUploadStatusWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
