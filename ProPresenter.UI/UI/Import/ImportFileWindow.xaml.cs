/*
 * Holds the import options for text documents. When the data context changes, it lists every slide
 * of the VM's themes as the template choices. It mirrors the document list's selection into the
 * VM's SelectedDocuments. It cancels closing so the same window is hidden and shown again.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pro.Common.Collections;
using ProPresenter.DO.Import;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.Import
{
    /// <summary>The import options of text documents; it hides on close and shows again.</summary>
    public partial class ImportFileWindow : Window
    {
        public ImportFileWindow()
        {
            InitializeComponent();
            // A DataContext that is not an IImportDocumentVM leaves the template list with no
            // items source.
            DataContextChanged += (s, e) => Templates.ItemsSource = (DataContext as IImportDocumentVM)?.Themes.SelectMany(t => t.Slides).ToList();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast requires DataContext to be an IImportDocumentVM.
            var selected = ((IImportDocumentVM)DataContext).SelectedDocuments;
            selected.Clear();
            selected.AddRange(DocumentList.SelectedItems.OfType<DocumentOptions>());
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
