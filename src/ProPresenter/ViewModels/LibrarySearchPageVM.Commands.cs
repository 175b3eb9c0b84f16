/*
 * Commands of the library search page that act on the selected presentations.
 */
using System.Linq;
using System.Windows.Input;
using Pro.Localization;
using Pro.UI.Components;
using ProPresenter.DO.Cues;

namespace ProPresenter.ViewModels
{
    public partial class LibrarySearchPageVM
    {
        /// <summary>How many presentations the page lists.</summary>
        public override string FooterText => LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_LIBRARY_footer", _service.Items.Count());

        /// <summary>
        /// Each get builds a new command; it can run only with a DocumentCue selected and a
        /// playlist available.
        /// </summary>
        public ICommand AddToPlaylistCommand => new RelayCommand(OnAddToPlaylistCommand, () => SelectedItems.OfType<DocumentCue>().Any() && _service.PlaylistAvailable);

        /// <summary>
        /// Linking needs only a selected DocumentCue.
        /// </summary>
        public ICommand LinkToItemCommand => new RelayCommand(OnLinkToItemCommand, () => SelectedItems.OfType<DocumentCue>().Any());

        private void OnAddToPlaylistCommand()
        {
            _service.AddToPlaylist(SelectedItems.OfType<DocumentCue>().ToList());
            // The count covers every selected item, including items that are not DocumentCues.
            PublishImportEvent(SelectedItems.Count, DO.Analytics.QuickSearchStyle.Action);
            // The search closes once the items are added.
            OnCloseSearch();
        }
    }
}
