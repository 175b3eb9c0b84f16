using System.Windows;

namespace ProPresenter.UI.Export
{
    /// <summary>Asks for the file type, folder, name and include-media of a slide image export.</summary>
    public partial class ExportImagesWindow : Window
    {
        public ExportImagesWindow()
        {
            InitializeComponent();
        }

        private void OnExport(object sender, RoutedEventArgs e)
        {
            // The images need a folder to go into.
            if (!string.IsNullOrWhiteSpace(Folder.Text))
            {
                DialogResult = true;
            }
        }
    }
}
