using System.ComponentModel;
using System.Windows;
using ProPresenter.UI.ViewModels.PCO;

namespace ProPresenter.UI.PCOLive
{
    /// <summary>The attachments of the plan's items, by item; it hides on close.</summary>
    public partial class AttachmentManagerWindow : Window
    {
        public AttachmentManagerWindow(IAttachmentManagerVM viewModel)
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
