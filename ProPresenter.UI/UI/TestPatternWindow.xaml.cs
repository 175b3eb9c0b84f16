using System.ComponentModel;
using System.Windows;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The test-pattern window (view menu, Test Patterns); it hides on close.</summary>
    public partial class TestPatternWindow : Window
    {
        public TestPatternWindow(ITestPatternVM viewModel)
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
