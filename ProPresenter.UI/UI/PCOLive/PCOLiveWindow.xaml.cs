using System.ComponentModel;
using System.Windows;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.PCOLive
{
    /// <summary>PCO Live: the organisation's plans, the active one followed live; it hides on close.</summary>
    public partial class PCOLiveWindow : Window
    {
        public PCOLiveWindow(IPCOLiveVM viewModel)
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
