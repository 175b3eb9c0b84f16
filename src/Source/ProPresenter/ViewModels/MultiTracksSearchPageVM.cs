/*
 * Runs the quick-search page for the track service. Typing clears the results and restarts a
 * half-second timer. Only when that timer fires is the query sent through
 * IMultiTracksSearchService, whose callback appends the returned items and publishes the executed
 * event. The current selection is pushed to a MultiTracksPreviewVM that shows two commands, whose
 * visibility follows the search context mode. Opening or linking hands the selected result to the
 * service and closes the search, and the service's RefreshSearchResults event re-runs the current
 * query.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Time;
using Pro.UI.Commands;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.MultiTracks;
using ProPresenter.UI.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Pro.Localization;

namespace ProPresenter.ViewModels
{
    public partial class MultiTracksSearchPageVM : SearchPageVMBase
    {
        public override QuickSearchType SearchType => QuickSearchType.MultiTracks;

        public override IQuickSearchPreviewVM PreviewVM => _previewVM;

        /// <summary>
        /// The page is enabled only while the ShowHoW preference is on. General-settings changes
        /// are forwarded through RaiseLinkedValues, which is hooked in the constructor.
        /// </summary>
        public override bool IsEnabled => DO.Preferences.General.Settings.ShowHoW;

        public override bool CanDrag => false;

        public override bool CanMultiSelect => false;

        public override bool RequiresAuthentication => true;

        public override bool IsAuthenticated => _service.IsAuthorized;

        public override string PlaceholderSearchText => LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_MULTITRACKS_placeholder");

        /// <summary>
        /// Can execute only while a result is selected.
        /// </summary>
        public ICommand LinkToItemCommand => new RelayCommand(OnLinkToItemCommand, () => SelectedItem != null);

        private readonly IMultiTracksSearchService _service;

        private readonly MultiTracksPreviewVM _previewVM;

        private readonly SearchCommandVM _open;

        private readonly SearchCommandVM _linkToItem;

        /// <summary>
        /// Debounce timer: each text change restarts it, and a search runs only after a 0.5 s
        /// pause.
        /// </summary>
        private readonly DispatcherTimer _searchTimer = new DispatcherTimer {Interval = TimeSlice.FromSeconds(0.5)};

        private readonly ObservableCollection<MultiTracksSearchResult> _searchResults = new ObservableCollection<MultiTracksSearchResult>();

        public MultiTracksSearchPageVM(IMultiTracksSearchService service)
        {
            _service = service;
            // Authorization updates re-run the current text through the same clear-and-debounce
            // path.
            _service.RefreshSearchResults += () => RefreshSearch();
            
            var openTitle = LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_MULTITRACKS_IMPORT_title");
            _open = new SearchCommandVM(openTitle, CommonApplicationCommands.SubmitCommand, OpenItemCommand);
            var linkToItemTitle = LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_PREVIEW_SONG_SELECT_IMPORT_AND_LINK_title");
            _linkToItem = new SearchCommandVM(linkToItemTitle, CommonApplicationCommands.SubmitCommand, LinkToItemCommand);
            _previewVM = new MultiTracksPreviewVM(_open, _linkToItem);
            
            // The default view wraps the collection, so results added to it appear in the bound
            // list.
            Items = CollectionViewSource.GetDefaultView(_searchResults);
            
            DO.Preferences.General.Settings.PropertyChanged += RaiseLinkedValues;
            _searchTimer.Tick += (s, e) => OnExecuteSearch();
            // Sets the initial command visibility. With a null Context this falls back to
            // AddToList, which shows import and hides link.
            ContextUpdated();
        }

        public override void OnActivated()
        {
            // Prompts for login on activation. The service returns at once when already
            // authorized.
            _service.TryLogin();
        }

        public override void RefreshSearch()
        {
            // Passing null as the old text is harmless, because the handler ignores it.
            OnSearchTextChanged(null, SearchText);
        }

        protected override void ContextUpdated()
        {
            var mode = Context?.Mode ?? SearchContext.SearchMode.AddToList;
            _open.IsVisible = mode == SearchContext.SearchMode.AddToList;
            _linkToItem.IsVisible = mode == SearchContext.SearchMode.ReplaceTarget; 
        }

        protected override void OnSearchTextChanged(string _, string searchText)
        {
            // Stopping and then starting resets the countdown. Keys typed 0.2 s apart give a
            // single search 0.5 s after the last key.
            _searchResults.Clear();
            _searchTimer.Stop();
            _searchTimer.Start();
        }

        private void OnExecuteSearch()
        {
            // Stopped first so each pause in typing produces one search, not a repeat every
            // interval.
            _searchTimer.Stop();
            // An empty query leaves the list cleared and sends no request.
            if (string.IsNullOrEmpty(SearchText))
            {
                return;
            }

            _service.Search(SearchText, result =>
            {
                // A null result adds nothing and publishes no event.
                if (result != null)
                {
                    _searchResults.AddRange(result.Items, true);
                    PublishExecutedEvent();
                }
            });
        }

        protected override void OnSelectedItemChanged(object oldItem, object newItem)
        {
            // Items come only from _searchResults, so the cast holds for any selection. A null
            // selection passes through as null.
            _previewVM.ActiveSearchResult = (MultiTracksSearchResult) newItem;
        }

        protected override void OnItemOpened()
        {
            _service.Import((MultiTracksSearchResult) SelectedItem);
            OnCloseSearch();
        }

        private void OnLinkToItemCommand()
        {
            // When Context is null, a null target is passed, and the service's type switch links
            // nothing.
            _service.ImportAndLinkToItem(Context?.Target, (MultiTracksSearchResult) SelectedItem);
            OnCloseSearch();
        }
    }
}
