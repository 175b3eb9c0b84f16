using System.Windows;

namespace ProPresenter.UI.WhatsNew
{
    /// <summary>The What's New window: the pages of the latest version.</summary>
    public partial class WhatsNewDialog : Window
    {
        public WhatsNewDialog()
        {
            InitializeComponent();
        }
    }
}
