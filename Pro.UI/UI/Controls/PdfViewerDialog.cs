using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pro.PDF;

namespace Pro.UI.Controls
{
    /// <summary>Lets the user pick one page of a PDF file.</summary>
    public class PdfViewerDialog : Window
    {
        private readonly ListBox _pages = new ListBox();

        public PdfViewerDialog(PdfRenderer renderer)
        {
            Title = renderer.FileName;
            Width = 300;
            Height = 400;
            _pages.ItemsSource = Enumerable.Range(1, renderer.PageCount).ToList();
            _pages.SelectedIndex = 0;
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += (s, e) => DialogResult = true;
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(_pages);
            Content = panel;
        }

        /// <summary>The page chosen, from 1.</summary>
        public int SelectedPageNumber => (int)(_pages.SelectedItem ?? 1);
    }

    /// <summary>Places a dialog in the middle of its owner, or of the screen.</summary>
    public interface IDialogPositionProvider
    {
        void Place(Window dialog, Window owner);
    }

    /// <summary>Places the PDF page chooser over the middle of its owner.</summary>
    public class PdfViewerDialogPositionProvider : IDialogPositionProvider
    {
        public void Place(Window dialog, Window owner)
        {
            dialog.Owner = owner;
            dialog.WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        }
    }
}
