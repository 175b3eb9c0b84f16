using System.Windows;
using ProPresenter.DO.Export;

namespace ProPresenter.UI.Export
{
    /// <summary>Shows that an export runs; closed when the export completes.</summary>
    public partial class ExportProgressWindow : Window
    {
        public ExportProgressWindow()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        public ExportProcess ExportProcess
        {
            get => DataContext as ExportProcess;
            set => DataContext = value;
        }
    }
}
