using System.ComponentModel;
using System.Windows;

namespace ProPresenter.UI.WhatsNew
{
    /// <summary>The What's New window: the pages of the latest version; it hides on close so that it can be shown again.</summary>
    public partial class WhatsNewDialog : Window
    {
        public WhatsNewDialog()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            Hide();
        }
    }
}
