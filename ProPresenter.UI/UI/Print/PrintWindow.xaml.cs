using System.ComponentModel;
using System.Windows;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.Print
{
    /// <summary>The print window, bound to the print VM; it hides on close and shows again.</summary>
    public partial class PrintWindow : Window
    {
        public PrintWindow(IPrintVM viewModel)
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
