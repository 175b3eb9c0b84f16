using System.ComponentModel;
using System.Windows;

namespace ProPresenter.UI.Updates
{
    /// <summary>The newer releases and their notes; kept, so it hides on close.</summary>
    public partial class UpdateViewer : Window
    {
        public UpdateViewer()
        {
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs e) => Hide();

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
