/*
 * Runs the SongSelect quick-search page: search text goes to the service, results appear in a
 * default view over the service's items, and selecting a result fetches its lyrics preview. The
 * page is enabled only while the ShowHoW setting is on and depends on the service's authorization.
 * The chosen song can be imported, or imported and linked to the context's target, and either
 * action closes the search. Only one item can be selected, so these actions always use
 * SelectedItem.
 */
using Pro.Localization;
using Pro.UI.Commands;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using static ProPresenter.DO.Preferences.General;
using ProPresenter.DO.SongSelect;
using ProPresenter.UI.ViewModels;
using System.Windows.Input;
using System.Windows.Data;

namespace ProPresenter.ViewModels
{
    public partial class SongSelectSearchPageVM : SearchPageVMBase
    {
        private readonly ISongSelectSearchService _service;
        private readonly SongSelectPreviewVM _previewVM;
        private readonly SearchCommandVM _open;
        private readonly SearchCommandVM _linkToItem;

        public override QuickSearchType SearchType => QuickSearchType.SongSelect;
        public override IQuickSearchPreviewVM PreviewVM => _previewVM;
        /// <summary>
        /// The setting's change events are forwarded through RaiseLinkedValues, so a ShowHoW change
        /// also raises IsEnabled.
        /// </summary>
        public override bool IsEnabled => Settings.ShowHoW;
        public override bool RequiresAuthentication => true;
        public override bool IsAuthenticated => _service.IsAuthorized;
        public override bool CanDrag => true;
        public override bool CanMultiSelect => false;
        public override string PlaceholderSearchText => LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_SONGSELECT_placeholder");
        /// <summary>
        /// A new command is created on each read, and it can run only while a result is selected.
        /// </summary>
        public ICommand LinkToItemCommand => new RelayCommand(
            OnLinkToItemCommand,
            () => SelectedItem != null);

        public SongSelectSearchPageVM(ISongSelectSearchService service)
        {
            _open = new SearchCommandVM(LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_PREVIEW_SONG_SELECT_IMPORT_title"), CommonApplicationCommands.SubmitCommand, OpenItemCommand);
            _linkToItem = new SearchCommandVM(LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_PREVIEW_SONG_SELECT_IMPORT_AND_LINK_title"), CommonApplicationCommands.SubmitCommand, LinkToItemCommand);

            // The preview receives both commands as its buttons; ContextUpdated chooses which one
            // is visible.
            _previewVM = new SongSelectPreviewVM(_open, _linkToItem);

            _service = service;

            Items = CollectionViewSource.GetDefaultView(_service.Items);

            LinkAction(nameof(Items), Items.Refresh);
            LinkProperties(nameof(Settings.ShowHoW), nameof(IsEnabled));

            _service.PropertyChanged += RaiseLinkedValues;
            Settings.PropertyChanged += RaiseLinkedValues;

            // With no context yet, this leaves only the import button visible.
            ContextUpdated();
        }

        public override void OnActivated()
        {
            // Availability is checked again each time the page is activated.
            _service.CheckAvailability();
        }

        public override void RefreshSearch()
        {
            OnSearchTextChanged(null, SearchText);
        }

        protected override void ContextUpdated()
        {
            var mode = Context?.Mode ?? SearchContext.SearchMode.Opening;

            _open.IsVisible = mode == SearchContext.SearchMode.Opening;
            _linkToItem.IsVisible = mode == SearchContext.SearchMode.Linking;
        }

        protected override void OnSelectedItemChanged(object oldItem, object newItem)
        {
            // A null selection is passed on as a null result, and the preview becomes whatever the
            // service returns for it.
            _previewVM.Preview = _service.GetPreview((ISongSelectSearchResult)newItem);
        }

        protected override void OnItemOpened()
        {
            _service.Import((ISongSelectSearchResult)SelectedItem);
            OnCloseSearch();
        }

        private void OnLinkToItemCommand()
        {
            // A null context passes a null target to the service.
            _service.ImportAndLinkToItem(Context?.Target, (ISongSelectSearchResult)SelectedItem);
            OnCloseSearch();
        }

        protected override void OnSearchTextChanged(string _, string searchText)
        {
            // Unlike the library page, the view is not re-sorted; finishing only publishes the
            // analytics event.
            _service.Search(searchText, PublishExecutedEvent);
        }
    }
}
