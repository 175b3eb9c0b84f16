/*
 * Exposes the combo box's items and selection as file requests; both getters cast, so ItemsSource
 * and SelectedItem must hold those types.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ProPresenter.DO.Import.Requests;

namespace ProPresenter.UI
{
    /// <summary>Picks which of the imported files a placeholder links to.</summary>
    public class SelectLinkFileControl : ComboBox
    {
        public IEnumerable<FileImportRequest> Files
        {
            get => (IEnumerable<FileImportRequest>)ItemsSource;
            set => ItemsSource = value;
        }

        public FileImportRequest File
        {
            // Null when nothing is selected.
            get => (FileImportRequest)SelectedItem;
            set => SelectedItem = value;
        }
    }
}
