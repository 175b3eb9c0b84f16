/*
 * Holds the viewer's install path and download link as dependency properties, so XAML bindings can
 * read and set them. Browse lets the user pick the viewer executable and writes the chosen path
 * into InstallPath. Download hands DownloadUrl to the shell to open.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Pro.PPTViewer;
using Pro.UI.Utility;

namespace ProPresenter.UI.Import
{
    /// <summary>Asks where the PowerPoint Viewer is installed.</summary>
    public partial class LocatePPTViewerDialog : UserControl
    {
        public static readonly DependencyProperty InstallPathProperty = DependencyProperty.Register(nameof(InstallPath), typeof(string), typeof(LocatePPTViewerDialog));

        public static readonly DependencyProperty DownloadUrlProperty = DependencyProperty.Register(nameof(DownloadUrl), typeof(string), typeof(LocatePPTViewerDialog));

        public LocatePPTViewerDialog()
        {
            InitializeComponent();
        }

        public string InstallPath
        {
            get => (string)GetValue(InstallPathProperty);
            set => SetValue(InstallPathProperty, value);
        }

        public string DownloadUrl
        {
            get => (string)GetValue(DownloadUrlProperty);
            set => SetValue(DownloadUrlProperty, value);
        }

        private void OnBrowse(object sender, RoutedEventArgs e)
        {
            // The filter admits only files named ViewerExecutable; a cancelled pick leaves
            // InstallPath unchanged.
            if (DialogHelper.SelectFile(out var file, $"PowerPoint Viewer|{ViewerFinder.ViewerExecutable}"))
            {
                InstallPath = file;
            }
        }

        private void OnDownload(object sender, RoutedEventArgs e)
        {
            // UseShellExecute has the operating system open the URL with its default handler
            // instead of starting it as a program.
            Process.Start(new ProcessStartInfo(DownloadUrl) { UseShellExecute = true });
        }
    }
}
