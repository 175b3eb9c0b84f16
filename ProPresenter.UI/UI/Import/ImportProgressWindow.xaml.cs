using System.ComponentModel;
using System.Windows;
using ProPresenter.DO.Import;

namespace ProPresenter.UI.Import
{
    /// <summary>Shows the files of an import while it runs; kept by the main layout, it hides on close.</summary>
    public partial class ImportProgressWindow : Window
    {
        public ImportProgressWindow()
        {
            InitializeComponent();
        }

        public ImportProcess ImportProcess
        {
            get => DataContext as ImportProcess;
            set => DataContext = value;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            ImportProcess?.Cancel();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
