/*
 * Remembers the quick search state: the page last shown, the library preview mode and how many
 * previews fit a row. Only the page setter writes the settings file, and only on a real change to
 * the shared Settings; the other two just record the value.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        /// <summary>
        /// Starts at the enum's zero value.
        /// </summary>
        private QuickSearchType _selectedSearchPage;
        private QuickSearchPreviewType _selectedLibrarySearchPreview;
        private int _librarySearchPreviewRowCapacity = 4;

        /// <summary>The quick search page last chosen, saved at once.</summary>
        public QuickSearchType SelectedSearchPage
        {
            get => _selectedSearchPage;
            set
            {
                if (SetValue(ref _selectedSearchPage, value, nameof(SelectedSearchPage)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }

        public QuickSearchPreviewType SelectedLibrarySearchPreview
        {
            get => _selectedLibrarySearchPreview;
            set => SetValue(ref _selectedLibrarySearchPreview, value, nameof(SelectedLibrarySearchPreview));
        }

        public int LibrarySearchPreviewRowCapacity
        {
            get => _librarySearchPreviewRowCapacity;
            set => SetValue(ref _librarySearchPreviewRowCapacity, value, nameof(LibrarySearchPreviewRowCapacity));
        }
    }
}
