/*
 * Bridges the list controls to IBiblesVM. The library list comes straight from DataVault, picking
 * a library runs SelectLibraryCommand, the slide selection is mirrored into SelectedItems, and a
 * double click runs TriggerSlideCommand. When DataContext is not an IBiblesVM, every handler does
 * nothing.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Librarian;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.Workspace
{
    /// <summary>The Bible slides: selecting them, triggering one (double click), and keeping them.</summary>
    public partial class BibleSlidesPanel : UserControl
    {
        public BibleSlidesPanel()
        {
            InitializeComponent();
            // Libraries are bound to the shared collection at construction, not through the view
            // model.
            Libraries.ItemsSource = DataVault.LibraryCollection;
        }

        private IBiblesVM ViewModel => DataContext as IBiblesVM;

        private void OnLibrarySelected(object sender, SelectionChangedEventArgs e)
        {
            if (Libraries.SelectedItem is Library library)
            {
                ViewModel?.SelectLibraryCommand.Execute(library);
            }
        }

        private void OnSlidesSelected(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItems is cleared and rebuilt on each change, so it always matches the list's
            // current selection and keeps only ArrangedCue items.
            ViewModel?.SelectedItems.Clear();
            foreach (var cue in Slides.SelectedItems.OfType<ArrangedCue>())
            {
                ViewModel?.SelectedItems.Add(cue);
            }
        }

        private void OnSlideDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Uses the list's selected item, not the item under the pointer.
            if (Slides.SelectedItem is ArrangedCue cue)
            {
                ViewModel?.TriggerSlideCommand.Execute(cue);
            }
        }
    }
}
