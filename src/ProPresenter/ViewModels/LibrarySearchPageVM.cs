/*
 * Runs the library quick-search page: it turns search text into a filtered list of the library's
 * presentation cues and lets the user open, link or add the selected cue. The page keeps no
 * results of its own; it shows a default collection view over the service's item collection and
 * refreshes that view when the service reports a new item set. Text changes go to the service, and
 * when a search finishes its callback re-sorts the view and publishes the analytics event. The
 * search context decides which preview buttons are visible, and the manager must be assigned
 * separately before the preview can use it.
 */
using Pro.Common.Collections;
using Pro.DO.Triggering;
using Pro.Localization;
using Pro.UI.Commands;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Cues;
using ProPresenter.DO.InputActionMap;
using static ProPresenter.DO.Preferences.General;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.ViewModels;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace ProPresenter.ViewModels
{
    public partial class LibrarySearchPageVM : SearchPageVMBase, ILibrarySearchController
    {
        private readonly ILibrarySearchService _service;
        private readonly LibraryPreviewVM _previewVM;
        private readonly SearchCommandVM _addToPlaylist;
        private readonly SearchCommandVM _linkToItem;
        private readonly SearchCommandVM _open;
        private CoreManager _manager;

        public override QuickSearchType SearchType => QuickSearchType.Library;
        public override IQuickSearchPreviewVM PreviewVM => _previewVM;
        public override string PlaceholderSearchText => LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_LIBRARY_placeholder");

        public LibrarySearchPageVM(ILibrarySearchService service, MultiTracksSearchService multiTracksSearchService)
        {
            // The three commands are built before the preview because the preview receives them as
            // its button set. Add and Open share a mode, so ContextUpdated shows them together,
            // while Link appears alone.
            _addToPlaylist = new SearchCommandVM(LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_PREVIEW_LIBRARY_ADD_TO_PLAYLIST_BUTTON_title"), InputActions.Instance.ProCommon.AddSelectedCuesToPlaylist.BindCommand, AddToPlaylistCommand);
            _open = new SearchCommandVM(LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_PREVIEW_LIBRARY_OPEN_BUTTON_title"), CommonApplicationCommands.SubmitCommand, OpenItemCommand);
            _linkToItem = new SearchCommandVM(LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_PREVIEW_LIBRARY_LINK_BUTTON_title"), CommonApplicationCommands.SubmitCommand, LinkToItemCommand);

            _previewVM = new LibraryPreviewVM(multiTracksSearchService, _addToPlaylist, _linkToItem, _open);

            _service = service;

            // The default view wraps the service's live collection, so adds and clears inside the
            // service show up here without copying.
            Items = CollectionViewSource.GetDefaultView(_service.Items);

            // The service raises an Items change after rebuilding the whole list, and that change
            // is forwarded through RaiseLinkedValues to a full view refresh.
            LinkAction(nameof(Items), Items.Refresh);
            // A change to the active playlist can toggle whether the add-to-playlist button may
            // appear, so visibility is worked out again.
            LinkAction(nameof(ILibrarySearchService.PlaylistAvailable), ContextUpdated);

            _service.PropertyChanged += RaiseLinkedValues;


            // With no context yet, this starts the buttons in Opening mode.
            ContextUpdated();
        }

        public void AssignManager(CoreManager manager)
        {
            _manager = manager;
            _previewVM.AssignManager(manager);
        }

        public override void RefreshSearch()
        {
            OnSearchTextChanged(null, SearchText);
        }

        protected override void ContextUpdated()
        {
            // A missing context counts as Opening. For example, with no context and no library
            // playlist, Open is shown and Add is hidden.
            var mode = Context?.Mode ?? SearchContext.SearchMode.Opening;

            _addToPlaylist.IsVisible = mode == SearchContext.SearchMode.Opening && _service.PlaylistAvailable;
            _open.IsVisible = mode == SearchContext.SearchMode.Opening;
            _linkToItem.IsVisible = mode == SearchContext.SearchMode.Linking;
        }

        protected override void OnSearchTextChanged(string _, string searchText)
        {
            _service.Search(searchText, () =>
            {
                RefreshViewSource();
                PublishExecutedEvent();
            });
        }

        protected override void OnSelectedItemChanged(object oldItem, object newItem)
        {
            // Anything that is not a DocumentCue, including no selection, sets the preview's
            // presentation to null.
            _previewVM.SelectedPresentation = (SelectedItem as DocumentCue)?.DocumentAction.Presentation;
        }

        protected override void OnItemOpened()
        {
            // SelectedItem must be a DocumentCue; the explicit cast fails on any other object.
            _service.Open((DocumentCue)SelectedItem);
            OnCloseSearch();
        }

        private void OnLinkToItemCommand()
        {
            // First throws when no DocumentCue is selected; with several selected, only the first
            // is linked to the target.
            _service.LinkToItem(Context?.Target, SelectedItems.OfType<DocumentCue>().First());
            OnCloseSearch();

            PlaceholderLinkEvent.Publish(PlaceholderLinkType.Presentation, PlaceholderLinkSource.Quick);
        }

        private void RefreshViewSource()
        {
            void addSortDescriptions(params string[] properties) =>
                properties.ForEach(p => Items.SortDescriptions.Add(new SortDescription(p, ListSortDirection.Ascending)));
            
            // Clearing first stops sort descriptions from piling up each time a search finishes.
            Items.SortDescriptions.Clear();

            // Results from a search keep the order the service produced; with blank text the list
            // is ordered by name, then by library name.
            if (!IsSearching)
            {
                addSortDescriptions(nameof(DocumentCue.Name), nameof(DocumentCue.LibraryName));
            }
        }
    }
}
