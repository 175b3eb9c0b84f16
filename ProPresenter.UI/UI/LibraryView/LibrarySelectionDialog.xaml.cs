/*
 * Lists the data vault's libraries and preselects the first one. The selection handler keeps
 * SelectedLibrary in step with the list, so callers read the choice from that property.
 */
using System.Windows.Controls;
using ProPresenter.DO;
using ProPresenter.DO.Librarian;

namespace ProPresenter.UI.LibraryView
{
    /// <summary>Asks which library an import goes into.</summary>
    public partial class LibrarySelectionDialog : UserControl
    {
        public LibrarySelectionDialog()
        {
            InitializeComponent();
            LibraryList.ItemsSource = DataVault.LibraryCollection;
            // InitializeComponent has already wired the handler, so this selection raises
            // SelectionChanged and fills SelectedLibrary.
            LibraryList.SelectedIndex = 0;
        }

        public Library SelectedLibrary { get; private set; }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedLibrary = LibraryList.SelectedItem as Library;
        }
    }
}
