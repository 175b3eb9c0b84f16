/*
 * Backs the library and playlist browser: it tracks which library or playlist is active, the cues
 * shown from it, and which cues, libraries and playlists are selected. It turns user commands into
 * calls on the library service, the CoreManager and the trigger service. Making a library active
 * builds two filtered views over it, one for visible cues and one for hidden cues, and clears the
 * active playlist; making a playlist active clears the active library. Each change is written to
 * App.Settings and pushed to the manager, and the manager's own change events are fed back into
 * the same properties. Edits are grouped onto the library, playlist or presentation undo stack,
 * and StackChanged announces which stack is current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.FileSystem;
using Pro.Common.Mathematics;
using Pro.Common.Strings;
using Pro.Common.Time;
using Pro.Common.Utility;
using Pro.DO.Application;
using Pro.DO.Storage;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Calendar;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Media;
using ProPresenter.DO.PCO;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ProPresenter.UI.LibraryView;
using ProPresenter.UI.PresentationLibrary;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public partial class LibraryVM : LinkedNotifyPropertyChangedBase, ILibraryVM, ISizeableTarget
    {
        #region Publics

        /// <summary>
        /// Multi-selection in the library list. DeleteLibraryCommand acts on it, and it is emptied
        /// whenever a playlist becomes active.
        /// </summary>
        public ObservableCollection<Library> SelectedLibraries { get; } = new ObservableCollection<Library>();

        /// <summary>
        /// Destination shared by every selected document cue, or null when none are selected or
        /// their destinations differ. Only UpdateSelectedCuesDestination writes it.
        /// </summary>
        public OutputDestination? SelectedCuesDestination
        {
            get => _selectedCuesDestination;
            private set => SetValue(nameof(SelectedCuesDestination), ref _selectedCuesDestination, value);
        }

        public LibraryCollection Libraries => _libraryService.Libraries;

        public LibraryPlaylistCollection Playlists => _libraryService.Playlists;

        public ObservableCollection<IPlaylist<ProPresenterCue>> SelectedPlaylists { get; } = new ObservableCollection<IPlaylist<ProPresenterCue>>();

        public ObservableCollection<ProPresenterCue> SelectedCues { get; } = new ObservableCollection<ProPresenterCue>();

        /// <summary>
        /// SetValue hands the old and new library to OnActiveLibraryChanged, which rebuilds the cue
        /// views and clears the active playlist.
        /// </summary>
        public Library ActiveLibrary
        {
            get => _activeLibrary;
            set => SetValue(nameof(ActiveLibrary), ref _activeLibrary, value, OnActiveLibraryChanged);
        }

        /// <summary>
        /// Set to true by the ReflowTargetCue setter's callback and cleared to false on every
        /// active cue change.
        /// </summary>
        public bool UseContextMenuReflowTarget
        {
            get => _isReflowTargetReset;
            set => SetValue(nameof(UseContextMenuReflowTarget), ref _isReflowTargetReset, value);
        }

        /// <summary>
        /// This setter does not go through SetValue, so it has no equality check: assigning the
        /// same cue still runs OnActiveCueChanged and raises the change. The handler runs while
        /// _activeCue still holds the previous cue.
        /// </summary>
        public ProPresenterCue ActiveCue
        {
            get => _activeCue;
            set
            {
                OnActiveCueChanged(_activeCue, value);
                _activeCue = value;
                OnPropertyChanged(nameof(ActiveCue));
            }
        }

        /// <summary>
        /// Assigning a cue here turns UseContextMenuReflowTarget on through the callback.
        /// OnActiveCueChanged resets both.
        /// </summary>
        public ProPresenterCue ReflowTargetCue
        {
            get => _reflowTargetCue;
            set => SetValue(nameof(ReflowTargetCue), ref _reflowTargetCue, value, () => UseContextMenuReflowTarget = true);
        }

        /// <summary>
        /// Besides the change handler, SetValue also receives a predicate that holds for null or
        /// for any playlist whose Type is not Library.
        /// </summary>
        public IPlaylist<ProPresenterCue> ActivePlaylist
        {
            get => _activePlaylist;
            set => SetValue(nameof(ActivePlaylist), ref _activePlaylist, value, OnActivePlaylistChanged, n => n == null || n.Type != PlaylistType.Library);
        }

        /// <summary>
        /// True only when the active cue is a document cue whose presentation reports IsAvailable.
        /// A null DocumentAction makes the chain null, and the comparison with true then gives
        /// false.
        /// </summary>
        public bool IsPresenationAvailable
        {
            get
            {
                if (ActiveDocumentCue == null)
                {
                    return false;
                }
                if (ActiveDocumentCue.DocumentAction?.Presentation.IsAvailable == true)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The library name wins over the playlist name. The result is null when neither is active.
        /// </summary>
        public string ActiveItemName => ActiveLibrary?.Name ?? ActivePlaylist?.Name;

        public LibraryItemType ActiveItemType
        {
            get => _activeItemType;
            private set => SetValue(nameof(ActiveItemType), ref _activeItemType, value);
        }

        public bool MultiplePlaylistsSelected => SelectedPlaylists.Count > 1;

        /// <summary>
        /// All() on an empty collection is true, so with nothing selected this is true no matter
        /// what ActivePlaylist is. The ActivePlaylist test only matters when the selection holds
        /// some non-PCO playlist.
        /// </summary>
        public bool OnlyPCOPlaylistSelected => SelectedPlaylists.All(p => p is PCOPlaylist) || ActivePlaylist is PCOPlaylist;

        public bool ShowPCOPlaylistAddMenu => General.Settings.ShowHoW;

        /// <summary>
        /// True with no active library or with a single library. ShowMoveTo below requires both an
        /// active library and at least two libraries.
        /// </summary>
        public bool ShowAddToPlaylistsOnly => ActiveLibrary == null || Libraries.Count == 1;

        public bool ShowMoveTo => ActiveLibrary != null && Libraries.Count > 1;

        private GeneralPlaylist ActiveGeneralPlaylist => ActivePlaylist as GeneralPlaylist;

        private PCOPlaylist ActivePCOPlaylist => ActivePlaylist as PCOPlaylist;

        /// <summary>
        /// The unfiltered source behind the current view. Paste and delete use it for index
        /// arithmetic, and it is null while no view exists.
        /// </summary>
        private IEnumerable<ProPresenterCue> CueCollection => CollectionViewCues?.SourceCollection.Cast<ProPresenterCue>();

        /// <summary>
        /// Counts by enumerating the filtered view, so cues hidden by the filter or by IsHidden are
        /// not counted. Only a count of exactly 1 picks the singular label, so 0 uses the plural.
        /// The total play length is appended only when it formats to a non-empty string.
        /// </summary>
        public string ItemsCountText
        {
            get
            {
                int count = CollectionViewCues == null ? 0 : ((IEnumerable)CollectionViewCues).Cast<object>().Count();
                string itemsText = LocalizedStrings.Get(count == 1 ? "LIBRARY_PLAYLIST_ITEMS_COUNT_SINGULAR_label" : "LIBRARY_PLAYLIST_ITEMS_COUNT_PLURAL_label");
                string totalLength = GetTotalPlayLength();
                return string.IsNullOrEmpty(totalLength) ? $"{count} {itemsText}" : $"{count} {itemsText} {totalLength}";
            }
        }

        /// <summary>
        /// Shows cues that match FilterText and are not hidden. A new view replaces it on each
        /// library or playlist activation.
        /// </summary>
        public ICollectionView CollectionViewCues { get; private set; }

        /// <summary>
        /// A second view over the same source that keeps only hidden cues matching FilterText. It
        /// is refreshed together with CollectionViewCues.
        /// </summary>
        public ICollectionView HiddenCollectionViewCues { get; private set; }

        /// <summary>
        /// Each change refreshes both views and the item count through UpdateFilteredCues.
        /// </summary>
        public string FilterText
        {
            get => _filterText;
            set => SetValue(nameof(FilterText), ref _filterText, value, UpdateFilteredCues);
        }

        private IDocumentCue ActiveDocumentCue => ActiveCue as IDocumentCue;

        /// <summary>
        /// The selected document cues, or the active cue when nothing is selected. The
        /// null-conditional in Where drops a null active cue and any cue without a DocumentAction,
        /// so the result can be empty.
        /// </summary>
        public IEnumerable<IDocumentCue> SelectedActiveCues => (SelectedCues.Any() ? SelectedCues.OfType<IDocumentCue>() : ActiveDocumentCue.ToEnumerable()).Where(d => d?.DocumentAction != null);

        /// <summary>
        /// Raises IsPresenationAvailable too, even though that property reads ActiveCue rather than
        /// SelectedCue.
        /// </summary>
        public ProPresenterCue SelectedCue
        {
            get => _selectedCue;
            set
            {
                SetValue(nameof(SelectedCue), ref _selectedCue, value);
                OnPropertyChanged(nameof(IsPresenationAvailable));
            }
        }

        /// <summary>
        /// The active library takes precedence. With neither a library nor a playlist active this
        /// is null.
        /// </summary>
        public Pro.UI.Controls.IDragDropCollection<ProPresenterCue> DropTarget => (Pro.UI.Controls.IDragDropCollection<ProPresenterCue>)ActiveLibrary ?? (Pro.UI.Controls.IDragDropCollection<ProPresenterCue>)ActivePlaylist;

        public PCOConsumer PCOConsumer => _manager?.PCOConsumer;

        /// <summary>
        /// Each "new library/playlist/header/placeholder" command sets this to true just before
        /// creating the item.
        /// </summary>
        public bool RenameNextItem
        {
            get => _renameNextItem;
            set => SetValue(nameof(RenameNextItem), ref _renameNextItem, value);
        }

        /// <summary>
        /// Created in the constructor with AddNewPresentation as its create callback; that callback
        /// returns false when the name fails validation.
        /// </summary>
        public INewPresentationVM NewPresentationVM { get; }

        #region Commands

        /// <summary>
        /// Every command property returns a new RelayCommand on each read. Each can-execute lambda
        /// reads the selection and active items as they are at the moment it runs.
        /// </summary>
        public ICommand NewLibraryCommand => new RelayCommand(OnAddNewLibraryCommand);

        public ICommand NewGroupFolderCommand => new RelayCommand(OnAddNewGroupPlaylistCommand);

        /// <summary>
        /// Headers and placeholders can only go into a general or PCO playlist, not into a library.
        /// </summary>
        public ICommand NewHeaderCommand => new RelayCommand(OnAddNewHeaderCommand, () => ActiveGeneralPlaylist != null || ActivePCOPlaylist != null);

        public ICommand NewPlaceholderCommand => new RelayCommand(OnAddNewPlaceholderCommand, () => ActiveGeneralPlaylist != null || ActivePCOPlaylist != null);

        public ICommand NewPlaylistCommand => new RelayCommand(OnAddNewPlaylistCommand);

        /// <summary>
        /// Enabled when a playlist is passed in. Without one, an active playlist is required,
        /// because the handler falls back to it.
        /// </summary>
        public ICommand<IPlaylist<ProPresenterCue>> ExportPlaylistCommand => new RelayCommand<IPlaylist<ProPresenterCue>>(OnExportPlaylistCommand, p => p != null || ActivePlaylist != null);

        public ICommand ExportToTextCommand => new RelayCommand(OnExportToTextCommand, OnCanExportAsText);

        public ICommand ExportToPro7Command => new RelayCommand(OnExportToPro7Command, AreAnyActiveCuesSelected);

        public ICommand ExportToBundleCommand => new RelayCommand(OnExportToBundleCommand, AreAnyActiveCuesSelected);

        /// <summary>
        /// At least two libraries must exist and one must be selected. The delete handler still
        /// keeps one library if all of them are selected.
        /// </summary>
        public ICommand DeleteLibraryCommand => new RelayCommand(OnDeleteLibraryCommand, () => Libraries.Count > 1 && SelectedLibraries.Any());

        public ICommand DeletePlaylistCommand => new RelayCommand(OnDeletePlaylistCommand);

        public ICommand DuplicatePlaylistCommand => new RelayCommand(OnDuplicatePlaylistCommand, () => SelectedPlaylists.Any());

        public ICommand CopyCuesCommand => new RelayCommand(OnCopyCuesCommand, OnCopyCuesCommandCanExecute);

        public ICommand PasteCuesCommand => new RelayCommand(OnPasteCuesCommand, OnPasteCuesCommandCanExecute);

        public ICommand DuplicateCuesCommand => new RelayCommand(OnDuplicateCuesCommand, OnDuplicateCuesCommandCanExecute);

        public ICommand DeleteCuesCommand => new RelayCommand(OnDeleteCuesCommand, OnDeleteCuesCommandCanExecute);

        public ICommand<DropFilesCommandParameters> DropFilesCommand => new RelayCommand<DropFilesCommandParameters>(OnDropFilesCommand);

        /// <summary>
        /// The tuple carries the cues, the index of the target library in Libraries, and a flag
        /// that is passed on as MoveToLibrary's isCopying argument.
        /// </summary>
        public ICommand<(IEnumerable<ProPresenterCue>, int, bool)> DropPresentationsCommand => new RelayCommand<(IEnumerable<ProPresenterCue>, int, bool)>(OnDropPresentationsCommand);

        public ICommand<Library> SelectLibraryCommand => new RelayCommand<Library>(l => ActiveLibrary = l);

        /// <summary>
        /// Offered only while no library is active, that is, while a playlist is being browsed, and
        /// only when the cue has a presentation to locate.
        /// </summary>
        public ICommand<IDocumentCue> ShowInLibraryCommand => new RelayCommand<IDocumentCue>(OnShowInLibraryCommand, c => c?.DocumentAction?.Presentation != null && ActiveLibrary == null);

        public ICommand<IPlaylist<ProPresenterCue>> SelectPlaylistCommand => new RelayCommand<IPlaylist<ProPresenterCue>>(p => ActivePlaylist = p);

        public ICommand<Library> MoveToLibraryCommand => new RelayCommand<Library>(OnMoveToLibraryCommand);

        public ICommand<Library> AddToLibraryCommand => new RelayCommand<Library>(OnAddToLibraryCommand);

        public ICommand<Playlist<ProPresenterCue>> AddToPlaylistCommand => new RelayCommand<Playlist<ProPresenterCue>>(OnAddToPlaylistCommand);

        public ICommand<DropFilesCommandParameters> DropPlaylistFilesCommand => new RelayCommand<DropFilesCommandParameters>(OnDropPlaylistFilesCommand);

        public ICommand<TemplateSlide> SelectTemplateCommand => new RelayCommand<TemplateSlide>(OnSelectTemplateCommand, a => SelectedActiveCues.Any());

        public ICommand<Arrangement> SelectArrangementCommand => new RelayCommand<Arrangement>(OnSelectArrangementCommand, a => (SelectedCue as IDocumentCue)?.DocumentAction != null);

        public ICommand<MediaCue> TriggerMediaItemCommand => new RelayCommand<MediaCue>(OnTriggerMediaItemCommand, m => m != null);

        /// <summary>
        /// Refresh and convert are both disabled while the PCO consumer reports that it is busy.
        /// </summary>
        public ICommand RefreshPCOPlaylistCommand => new RelayCommand(OnRefreshPCOPlaylistCommand, () => !_manager.PCOConsumer.IsPCOBusy && OnlyPCOPlaylistSelected);

        public ICommand ConvertPCOPlaylistCommand => new RelayCommand(OnConvertPCOPlaylistCommand, () => !_manager.PCOConsumer.IsPCOBusy && OnlyPCOPlaylistSelected);

        public ICommand<ProPresenterCue> PCOUploadCommand
        {
            get
            {
                // Enabled only for PCO cues whose NeedsUpload flag is set. Any other cue type
                // makes the cast null, and the command stays disabled.
                return new RelayCommand<ProPresenterCue>(p => PCOPlaylistHelper.UploadToPCO(_manager.PCOConsumer, p as PCOCueBase), p => (p as PCOCueBase)?.NeedsUpload == true);
            }
        }

        /// <summary>
        /// Enabled only when the manager has a live slide on the given output, because the handler
        /// reads that slide's parent presentation.
        /// </summary>
        public ICommand ShowTriggeredPresentationCommand => new RelayCommand(() => OnShowTriggered(OutputDestination.Primary), () => CanShowTriggered(OutputDestination.Primary));

        public ICommand ShowTriggeredAnnouncementCommand => new RelayCommand(() => OnShowTriggered(OutputDestination.Announcements), () => CanShowTriggered(OutputDestination.Announcements));

        public ICommand RevealInLibraryCommand => new RelayCommand(OnRevealInLibraryCommand, () => ActiveDocumentCue?.DocumentAction?.Presentation != null);

        public ICommand<DependencyObject> GotFocusCommand => new RelayCommand<DependencyObject>(OnGotFocusCommand, e => e != null);

        /// <summary>
        /// The bool parameter is a direction. When it is true and at least one playlist exists,
        /// keyboard navigation past the library list moves into the playlists.
        /// PlaylistNavigationCrestedCommand below does the reverse when it is false and at least
        /// one library exists.
        /// </summary>
        public ICommand<bool> LibraryNavigationCrestedCommand => new RelayCommand<bool>(d => OnLibraryNavigationCrestedCommand(), isDown => isDown && Playlists.Any());

        public ICommand<bool> PlaylistNavigationCrestedCommand => new RelayCommand<bool>(d => OnPlaylistNavigationCrestedCommand(), isDown => !isDown && Libraries.Any());

        public ICommand<ProPresenterCue> UnlinkItemCommand => new RelayCommand<ProPresenterCue>(OnUnlinkItemCommandExecute, OnUnlinkItemCommandCanExecute);

        /// <summary>
        /// If the clicked cue is part of the selection, the whole selection is hidden; otherwise
        /// only that cue is.
        /// </summary>
        public ICommand<ProPresenterCue> HideItemCommand => new RelayCommand<ProPresenterCue>(c => OnToggleVisibilityCommand(c, true), c => c != null);

        public ICommand<ProPresenterCue> ShowItemCommand => new RelayCommand<ProPresenterCue>(c => OnToggleVisibilityCommand(c, false), c => c != null);

        /// <summary>
        /// Disabled while a library is active, because the handler only walks Playlist items.
        /// </summary>
        public ICommand UnhideAllItemsCommand => new RelayCommand(OnUnhideAllItems, () => ActivePlaylist is Playlist<ProPresenterCue>);

        /// <summary>
        /// Reports the size of the first selected presentation, or zero when none is selected.
        /// ChangeSize below resizes all of them.
        /// </summary>
        public Vector2<double> Size => SizeableTargets.FirstOrDefault()?.Size ?? Vector2<double>.Zero;

        private IEnumerable<ISizeableTarget> SizeableTargets => SelectedCues.OfType<IDocumentCue>().Select(d => d.DocumentAction?.Presentation).NonNull();

        /// <summary>
        /// The can-execute check requires NewColor to have a value, which the cast to Color in the
        /// execute lambda relies on.
        /// </summary>
        public ICommand<ColorPair> ColorChangeFinishedCommand => new RelayCommand<ColorPair>(c => OnChangeHeaderColorCommand((Color)c.NewColor), c => c.NewColor.HasValue && SelectedCues.Any());

        /// <summary>
        /// Requires at least one selected cue and an active library or playlist.
        /// </summary>
        public ICommand<OutputDestination> ChangeOutputDestinationCommand => new RelayCommand<OutputDestination>(OnChangeOutputDestinationCommandExecuted, d => AreAnyCuesSelected() && (ActiveLibrary != null || ActivePlaylist != null));

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Raised by ChangeUndoStack, and only with a non-null stack.
        /// </summary>
        public event Action<UndoStack> StackChanged;

        /// <summary>
        /// Handlers can set ShouldActivate on the arguments to make AddNewPresentation open the new
        /// item.
        /// </summary>
        public event Action<NewPresentationEventArgs> NewPresentationCreated;

        #endregion

        #region Privates

        private readonly CoreManager _manager;
        private readonly ITriggering _service;
        private readonly ILibraryService _libraryService;
        private string _filterText = string.Empty;
        /// <summary>
        /// The dialog is created the first time AddToLibrary has to ask, and the same instance is
        /// reused afterwards.
        /// </summary>
        private readonly Lazy<LibrarySelectionDialog> _librarySelectionDialog = new Lazy<LibrarySelectionDialog>(() => new LibrarySelectionDialog());
        private Library _activeLibrary;
        private IPlaylist<ProPresenterCue> _activePlaylist;
        private ProPresenterCue _activeCue;
        /// <summary>
        /// True while OnActiveLibraryChanged or OnActivePlaylistChanged is running.
        /// OnActiveCueChanged returns early while it is set, so cue changes made during a view
        /// rebuild skip the manager, settings and undo side effects.
        /// </summary>
        private bool _ignoreSelectionChanges;
        private ProPresenterCue _selectedCue;
        private bool _renameNextItem;
        private bool _isReflowTargetReset;
        private ProPresenterCue _reflowTargetCue;
        private LibraryItemType _activeItemType;
        private OutputDestination? _selectedCuesDestination;

        #endregion

        #region Constructor

        /// <summary>
        /// The fields are assigned first because every Setup step reads _manager or
        /// _libraryService. LoadActiveItems restores the saved selection through the property
        /// setters, so the change handlers run just as they do for a user selection. It runs before
        /// the playlist and library collection handlers are attached.
        /// </summary>
        public LibraryVM(CoreManager manager, ILibraryService libraryService = null)
        {
            NewPresentationVM = new NewPresentationVM(AddNewPresentation, this);
            _manager = manager;
            _service = new TriggerService(manager, TriggerSource.UI);
            _libraryService = libraryService ?? new LibraryService(manager, null, null);

            SetupManager();
            SetupCalendarService();
            SetImportPrompts();
            LoadActiveItems();
            HookupPropertyChanges();
            SetupPlaylists();
            SetupLibraries();
            SelectedCues.CollectionChanged += SelectedCuesOnCollectionChanged;
            UpdateSelectedCuesDestination();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Detaches the SelectedCues handler that the constructor added to keep
        /// SelectedCuesDestination current.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            SelectedCues.CollectionChanged -= SelectedCuesOnCollectionChanged;
        }

        #endregion

        #region Event Handlers

        private void SelectedCuesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSelectedCuesDestination();
        }

        /// <summary>
        /// Worked examples: two selected document cues on Primary give Primary, while one on
        /// Primary and one on Announcements give null. A document cue with a null DocumentAction
        /// counts as a null destination, so mixing it with a Primary cue also gives null. With no
        /// document cues selected, the result is null.
        /// </summary>
        private void UpdateSelectedCuesDestination()
        {
            var cueList = SelectedCues.Where(c => c is IDocumentCue).Cast<IDocumentCue>().ToList();
            OutputDestination? destination = null;
            if (cueList.Any())
            {
                var documentAction = cueList.First().DocumentAction;
                var sameDestination = documentAction?.Destination;
                if (cueList.All(c => c.DocumentAction?.Destination == sameDestination))
                {
                    destination = sameDestination;
                }
            }

            SelectedCuesDestination = destination;
        }

        #endregion

        #region Setup

        /// <summary>
        /// The manager can be null. In that case the view model does not follow manager-side
        /// changes to the active cue, playlist or library.
        /// </summary>
        private void SetupManager()
        {
            if (_manager == null)
            {
                return;
            }

            // The old values are ignored; each new value is assigned through the property setters,
            // which run the usual change handlers.
            _manager.ActivePlaylistItemChanged += (o, n) => ActiveCue = n;
            _manager.ActivePlaylistChanged += (o, n) => ActivePlaylist = n;
            _manager.ActiveLibraryChanged += (o, n) => ActiveLibrary = n;
        }

        private void SetupCalendarService()
        {
            _libraryService.Calendar.EventTriggered += CalendarEventTriggered;
        }

        /// <summary>
        /// Registers this instance's methods as the callbacks ImportPrompt uses to choose a library
        /// or playlist and to report a finished import. Registration is skipped under unit tests.
        /// </summary>
        private void SetImportPrompts()
        {
            if (UnitTestDetector.IsInUnitTest)
            {
                return;
            }

            ImportPrompt.SetSelectLibrary(AddToLibrary);
            ImportPrompt.SetAddToSelectedPlaylist(AddToSelectedPlaylist);
            ImportPrompt.SetAddToPlaylist(AddToPlaylist);
            ImportPrompt.SetImportCompleted(OnImportCompleted);
        }

        /// <summary>
        /// The saved cue is looked up in the libraries first and then in the playlist tree.
        /// ActiveCue is restored before the library or playlist, so OnActiveCueChanged sees
        /// whatever ActivePlaylist is at that moment.
        /// </summary>
        private void LoadActiveItems()
        {
            var selectedCueID = App.Settings.SelectedCueID;
            ActiveCue = Libraries?.SelectMany(l => l).FirstOrDefault(d => d.ID == selectedCueID);
            if (ActiveCue == null && Playlists != null)
            {
                if (PlaylistHelper.TryFindPlaylistItem(Playlists, c => c.ID == selectedCueID, out var playlistCue))
                {
                    ActiveCue = playlistCue;
                }
            }

            // OnActiveLibraryChanged records an empty playlist ID when a library is chosen, so an
            // empty ID here means a library was last active, and it is found by name.
            if (App.Settings.SelectedPlaylistID == Guid.Empty)
            {
                ActiveLibrary = Libraries?.FirstOrDefault(l => l.Name == App.Settings.SelectedLibraryName);
            }
            else if (Playlists != null)
            {
                ActivePlaylist = PlaylistHelper.GetPlaylists(Playlists, p => p.ID == App.Settings.SelectedPlaylistID).FirstOrDefault();
                if (_manager != null)
                {
                    _manager.ActiveLibraryPlaylist = (Playlist<ProPresenterCue>)ActivePlaylist;
                }
            }
        }

        /// <summary>
        /// Linking ShowHoW to ShowPCOPlaylistAddMenu lets RaiseLinkedValues raise the view model
        /// property when that setting changes.
        /// </summary>
        private void HookupPropertyChanges()
        {
            LinkProperties(nameof(General.Settings.ShowHoW), nameof(ShowPCOPlaylistAddMenu));
            General.Settings.PropertyChanged += RaiseLinkedValues;
            SelectedCues.CollectionChanged += (s, e) => OnPropertyChanged(nameof(Size));
            SelectedPlaylists.CollectionChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(MultiplePlaylistsSelected));
                OnPropertyChanged(nameof(OnlyPCOPlaylistSelected));
            };
            if (_manager != null)
            {
                _manager.MultiTracksConsumer.SubscriptionAuthorizationUpdated += OnMultiTracksConsumerSubscriptionAuthorizationUpdated;
            }
        }

        /// <summary>
        /// Any structural change raises Playlists and ActiveItemName so the tree and header rebind.
        /// A location change activates the first top-level playlist and, for a general playlist,
        /// its first cue.
        /// </summary>
        private void SetupPlaylists()
        {
            Playlists.CollectionModified += p =>
                                            {
                                                OnPropertyChanged(nameof(Playlists));
                                                OnPropertyChanged(nameof(ActiveItemName));
                                            };
            Playlists.LocationChanged += p =>
                                         {
                                             ActivePlaylist = Playlists.FirstOrDefault();
                                             if (ActivePlaylist is GeneralPlaylist playlist)
                                             {
                                                 SelectedCue = playlist.FirstOrDefault();
                                                 ActiveCue = SelectedCue;
                                             }
                                         };
        }

        /// <summary>
        /// When a removed library is the active one, ActiveLibrary is cleared so the view stops
        /// showing a library that is gone.
        /// </summary>
        private void SetupLibraries()
        {
            Libraries.CollectionChanged += (s, e) =>
                                           {
                                               OnPropertyChanged(nameof(ShowAddToPlaylistsOnly));
                                               OnPropertyChanged(nameof(ShowMoveTo));

                                               if (e.OldItems?.OfType<Library>().Contains(ActiveLibrary) == true)
                                               {
                                                   ActiveLibrary = null;
                                               }
                                           };
            // Renames refresh the view, so sorting and filtering by Name are applied again.
            Libraries.PresentationNameChanged += _ => CollectionViewCues?.Refresh();
            // After the library location moves, the selection is dropped and the first library and
            // its first cue become active. SelectedCue is set before ActiveCue so both point at
            // the same item.
            Libraries.LocationChanged += p =>
                                         {
                                             SelectedCues.Clear();
                                             ActiveLibrary = Libraries.FirstOrDefault();
                                             SelectedCue = ActiveLibrary?.FirstOrDefault();
                                             ActiveCue = SelectedCue;
                                         };
            Libraries.LibraryNameChanged += l => OnPropertyChanged(nameof(ActiveItemName));
        }

        #endregion

        #region Bindings

        /// <summary>
        /// The slide lookup is indexed by output destination. The Show* commands use this as their
        /// can-execute check.
        /// </summary>
        private bool CanShowTriggered(OutputDestination destination)
        {
            return _manager.ActiveSlides[destination] != null;
        }

        /// <summary>
        /// Rebuilds the cue views for the new library and makes the library the only active
        /// container. The old library's CollectionChanged handler is removed first so the item
        /// count stops following it. When the new value is null, only the settings and the manager
        /// are updated and the existing views are left in place.
        /// </summary>
        private void OnActiveLibraryChanged(Library oldValue, Library newValue)
        {
            _ignoreSelectionChanges = true;

            App.Settings.SelectedLibraryName = newValue?.Name ?? string.Empty;

            if (oldValue != null)
            {
                oldValue.CollectionChanged -= CueCollectionChanged;
            }

            if (newValue != null)
            {
                // Clearing the filter first refreshes the old views. The new filter lambdas read
                // FilterText whenever they run, so they start unfiltered.
                FilterText = string.Empty;
                CollectionViewCues = new CollectionViewSource { Source = newValue }.View;
                HiddenCollectionViewCues = new CollectionViewSource { Source = newValue }.View;
                CollectionViewCues.Filter = c => FilterCues((ProPresenterCue)c, false);
                HiddenCollectionViewCues.Filter = c => FilterCues((ProPresenterCue)c, true);
                newValue.CollectionChanged += CueCollectionChanged;
                // Only CollectionViewCues is sorted: by Name with NaturalStringComparer when the
                // view is a ListCollectionView, and otherwise with a plain ascending
                // SortDescription. The hidden-items view keeps source order.
                if (CollectionViewCues is ListCollectionView listCollectionView)
                {
                    listCollectionView.CustomSort = new NaturalStringComparer<DocumentCue>(d => d.Name);
                }
                else
                {
                    CollectionViewCues.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }

                OnPropertyChanged(nameof(CollectionViewCues));
                OnPropertyChanged(nameof(HiddenCollectionViewCues));
                // Clearing the playlist runs OnActivePlaylistChanged with a null value. Afterwards
                // the saved playlist ID is forced to empty, so LoadActiveItems restores this
                // library next time.
                ActivePlaylist = null;
                ActiveItemType = LibraryItemType.Library;
                App.Settings.SelectedPlaylistID = Guid.Empty;
            }
            if (_manager != null)
            {
                _manager.ActiveLibrary = newValue;
            }
            // The flag is reset before the notifications below, so bindings that write ActiveCue
            // in response get full handling.
            _ignoreSelectionChanges = false;

            OnPropertyChanged(nameof(ItemsCountText));
            OnPropertyChanged(nameof(ActiveItemName));
            OnPropertyChanged(nameof(DropTarget));
            OnPropertyChanged(nameof(ShowAddToPlaylistsOnly));
            OnPropertyChanged(nameof(ShowMoveTo));
            OnPropertyChanged(nameof(IsPresenationAvailable));
        }

        /// <summary>
        /// Mirrors OnActiveLibraryChanged for playlists. The old playlist is unhooked, and the
        /// selected playlists are cleared, only when the old value is a Playlist. Library-type
        /// playlists do not get new views here, but they still clear ActiveLibrary and mark the
        /// item type as Playlist.
        /// </summary>
        private void OnActivePlaylistChanged(IPlaylist<ProPresenterCue> oldValue, IPlaylist<ProPresenterCue> newValue)
        {
            _ignoreSelectionChanges = true;

            App.Settings.SelectedPlaylistID = newValue?.ID ?? Guid.Empty;
            if (_manager != null)
            {
                _manager.ActiveLibraryPlaylist = newValue as Playlist<ProPresenterCue>;
            }
            if (oldValue as Playlist<ProPresenterCue> is Playlist<ProPresenterCue> playlist)
            {
                playlist.CollectionChanged -= CueCollectionChanged;
                SelectedPlaylists.Clear();
            }

            if (newValue != null)
            {
                if (newValue as Playlist<ProPresenterCue> is Playlist<ProPresenterCue> activePlaylist && activePlaylist.Type != PlaylistType.Library)
                {
                    (activePlaylist as GeneralPlaylist)?.ResolveMissingDocuments(null);
                    FilterText = string.Empty;
                    CollectionViewCues = new CollectionViewSource { Source = newValue }.View;
                    HiddenCollectionViewCues = new CollectionViewSource { Source = newValue }.View;
                    CollectionViewCues.Filter = c => FilterCues((ProPresenterCue)c, false);
                    HiddenCollectionViewCues.Filter = c => FilterCues((ProPresenterCue)c, true);
                    activePlaylist.CollectionChanged += CueCollectionChanged;
                    OnPropertyChanged(nameof(CollectionViewCues));
                    OnPropertyChanged(nameof(HiddenCollectionViewCues));
                    ChangeUndoStack(Playlists?.UndoStack);
                    // Each unavailable MultiTracks presentation is refreshed once: Distinct by
                    // presentation ID collapses repeated items, and ToArray materializes the list
                    // before the refresh calls.
                    if (_manager?.MultiTracksConsumer?.IsAuthorized == true)
                    {
                        activePlaylist.Where(p => p is IDocumentCue).Cast<IDocumentCue>().Where(d => d.DocumentAction?.PresentationType == PresentationType.MultiTracks && !d.DocumentAction.Presentation.IsAvailable).Distinct(d => d.DocumentAction.Presentation.ID).Select(d => (MultiTracksPresentation)d.DocumentAction.Presentation).ToArray().ForEach(p => _manager.MultiTracksConsumer.RefreshAuthorization(p));
                    }
                }

                ActiveLibrary = null;
                ActiveItemType = LibraryItemType.Playlist;
                SelectedLibraries.Clear();
            }
            else if (ActiveLibrary == null)
            {
                ActiveCue = null;
                ActiveItemType = LibraryItemType.None;
                CollectionViewCues = null;
                OnPropertyChanged(nameof(CollectionViewCues));
                ChangeUndoStack(Playlists?.UndoStack);
            }
            _ignoreSelectionChanges = false;

            OnPropertyChanged(nameof(ItemsCountText));
            OnPropertyChanged(nameof(ActiveItemName));
            OnPropertyChanged(nameof(DropTarget));
            OnPropertyChanged(nameof(IsPresenationAvailable));
        }

        /// <summary>
        /// Both views re-run FilterCues. The count text is raised afterwards because the number of
        /// visible items may have changed.
        /// </summary>
        private void UpdateFilteredCues()
        {
            CollectionViewCues?.Refresh();
            HiddenCollectionViewCues?.Refresh();
            OnPropertyChanged(nameof(ItemsCountText));
        }

        /// <summary>
        /// Worked example: the filter "amaz" matches "Amazing Grace", because both strings are
        /// lower-cased with ToLowerInvariant before the substring test. A blank or whitespace-only
        /// filter matches everything. A cue then passes only if its IsHidden equals showHidden, so
        /// each cue appears in exactly one of the two views.
        /// </summary>
        private bool FilterCues(ProPresenterCue cue, bool showHidden)
        {
            if (!string.IsNullOrWhiteSpace(FilterText))
            {
                if (!cue.Name.ToLowerInvariant().Contains(FilterText.ToLowerInvariant()))
                {
                    return false;
                }
            }

            if (showHidden != cue.IsHidden)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Attached to the active library or playlist so that adding or removing items updates the
        /// count text.
        /// </summary>
        private void CueCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(ItemsCountText));
        }

        /// <summary>
        /// Pushes a new active cue out to the library service, the manager, the settings and the
        /// undo routing. It does nothing while the active library or playlist is being switched.
        /// </summary>
        private void OnActiveCueChanged(ProPresenterCue oldValue, ProPresenterCue newValue)
        {
            if (_ignoreSelectionChanges)
            {
                return;
            }

            // if the selected cue is unlinked, replace it with the resolved document cue
            if (newValue is UnlinkedDocumentCue unlinked)
            {
                // Resolve can return null. In that case the unlinked cue stays in place and is
                // used as it is.
                var resolved = unlinked.Resolve();
                if (resolved != null)
                {
                    (ActivePlaylist as GeneralPlaylist)?.ReplaceItem(newValue, resolved);
                    newValue = resolved;
                }
            }

            if (ActivePlaylist is Playlist<ProPresenterCue> playlist)
            {
                // The library service is told about the playlist only when the active item is a
                // Playlist; a library selection leaves its value unchanged.
                _libraryService.ActivePlaylist = playlist;
            }

            if (_manager != null)
            {
                _manager.ActivePlaylistItem = newValue;
            }

            App.Settings.SelectedCueID = newValue?.ID ?? Guid.Empty;
            if (ActivePlaylist != null)
            {
                ChangeUndoStack(Playlists?.UndoStack);
            }

            // Clearing ReflowTargetCue can turn UseContextMenuReflowTarget on through that
            // setter's callback, so the flag is cleared afterwards.
            ReflowTargetCue = null;
            UseContextMenuReflowTarget = false;
            if (_manager?.MultiTracksConsumer?.IsAuthorized == true)
            {
                if (newValue is IDocumentCue documentCue)
                {
                    // The `!... == true` test holds only when the presentation exists and reports
                    // IsAvailable as false.
                    if (documentCue is { } dc && dc.DocumentAction?.PresentationType == PresentationType.MultiTracks && !dc.DocumentAction?.Presentation.IsAvailable == true)
                    {
                        _manager.MultiTracksConsumer.RefreshAuthorization((MultiTracksPresentation)documentCue.DocumentAction.Presentation);
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// With a single library it is returned without asking. Otherwise the modal selection
        /// dialog decides, and cancelling returns null.
        /// </summary>
        private Library AddToLibrary()
        {
            if (Libraries.Count == 1)
            {
                return Libraries.First();
            }

            if (MessageDialogService.ShowSimpleContent(string.Empty, _librarySelectionDialog.Value, true))
            {
                return _librarySelectionDialog.Value.SelectedLibrary;
            }

            return null;
        }

        /// <summary>
        /// A clone is added so the playlist item and the library item are separate objects.
        /// Playlists that are not GeneralPlaylist are ignored.
        /// </summary>
        private void AddToPlaylist(DocumentCue documentCue, IPlaylist<ProPresenterCue> playlist)
        {
            (playlist as GeneralPlaylist)?.AddPresentationItem((DocumentCue)documentCue.Clone());
        }

        /// <summary>
        /// A general playlist is preferred over a PCO playlist. The alert appears only when neither
        /// is active.
        /// </summary>
        private void AddToSelectedPlaylist(DocumentCue documentCue)
        {
            // Check active playlist. If no active playlist, an alert is shown
            if (ActiveGeneralPlaylist != null)
            {
                ActiveGeneralPlaylist.AddPresentationItem((DocumentCue)documentCue.Clone());
            }
            else if (ActivePCOPlaylist != null)
            {
                ActivePCOPlaylist.AddPresentationItem((DocumentCue)documentCue.Clone());
            }
            else
            {
                MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("LIBRARY_PLAYLIST_ALERT_NO_PLAYLIST_SELECTED_label"), DefaultButtons.OK);
            }
        }

        /// <summary>
        /// Creates and stores the presentation described by NewPresentationVM, and returns false
        /// when the name cannot be used. The name check passes a callback that replaces the local
        /// name with a duplicate-style variant unique within the selected library, and the undo
        /// stack is switched to the libraries first.
        /// </summary>
        private bool AddNewPresentation()
        {
            ChangeUndoStack(Libraries.UndoStack);
            var name = NewPresentationVM.Name;
            if (!LibraryHelper.ValidateName(Path.Combine(CommonPaths.Libraries, NewPresentationVM.SelectedLibrary.Name), name, ".pro", _ => name = name.DuplicateName(NewPresentationVM.SelectedLibrary, c => c.Name)))
            {
                return false;
            }

            var presentation = new CustomPresentation(NewPresentationVM.SelectedTemplate)
            {
                Name = NewPresentationVM.Name
            };

            // Adding the first cue and setting the size happen while the presentation's undo stack
            // ignores changes, so these setup steps cannot be undone.
            presentation.UndoStack.StartIgnoring();
            presentation.AddCue(null, null);
            presentation.ChangeSize(NewPresentationVM.Size);
            presentation.UndoStack.StopIgnoring();

            var newItem = NewPresentationVM.SelectedLibrary.Add(presentation);
            // The new item also goes into the chosen playlist, which can be general or PCO; any
            // other playlist type is skipped.
            if (NewPresentationVM.CanSelectPlaylist)
            {
                switch (NewPresentationVM.SelectedPlaylist)
                {
                    case GeneralPlaylist playlist:
                        playlist.AddPresentationItem(newItem);
                        break;
                    case PCOPlaylist sharedPlaylist:
                        sharedPlaylist.AddPresentationItem(newItem);
                        break;
                }
            }

            var newPresentationEventArgs = new NewPresentationEventArgs(newItem);
            NewPresentationCreated?.Invoke(newPresentationEventArgs);
            // The library is activated first and then the playlist, which clears ActiveLibrary
            // again, so with a playlist chosen the new cue is shown inside that playlist.
            if (newPresentationEventArgs.ShouldActivate)
            {
                ActiveLibrary = NewPresentationVM.SelectedLibrary;
                if (NewPresentationVM.SelectedPlaylist != null)
                {
                    ActivePlaylist = NewPresentationVM.SelectedPlaylist;
                }
                ActiveCue = newPresentationEventArgs.Document;
            }
            // The playlist choice is reset so the next new presentation starts without a
            // preselected playlist.
            NewPresentationVM.SelectedPlaylist = null;
            NewPresentationVM.CanSelectPlaylist = true;

            return true;
        }

        /// <summary>
        /// The new library gets the localized default name and becomes active at once;
        /// RenameNextItem is set first.
        /// </summary>
        private void OnAddNewLibraryCommand()
        {
            RenameNextItem = true;
            ActiveLibrary = Libraries.Add(LocalizedStrings.Get("LIBRARY_PLAYLIST_NEW_LIBRARY_name"));
        }

        /// <summary>
        /// Asks for confirmation and then removes the selected libraries, always leaving at least
        /// one. Worked example: with libraries A,B,C,D,E and C (index 2) and E (index 4) selected,
        /// oldIndex is 1, so B is active afterwards. Selecting the first library gives -1,
        /// ElementAtOrDefault returns null, and the first remaining library is used.
        /// </summary>
        private void OnDeleteLibraryCommand()
        {
            var value = MessageDialogService.ShowSimpleContent(
                string.Empty,
                $"{LocalizedStrings.Get("LIBRARY_PLAYLIST_ALERT_REMOVE_LIBRARIES_message")}\r\n{LocalizedStrings.Get("LIBRARY_PLAYLIST_ALERT_REMOVE_LIBRARIES_info")}",
                true);

            if (value)
            {
                var oldIndex = SelectedLibraries.Min(l => Libraries.IndexOf(l)) - 1;
                // When the selection covers every library, the first one is kept and is not
                // removed. For example, with A and B both selected, B is removed and A stays and
                // becomes active.
                var libraryToKeep = SelectedLibraries.ContainsAll(Libraries) ? Libraries.FirstOrDefault() : null;
                foreach (var selectedLibrary in SelectedLibraries.ToArray())
                {
                    // The active cue is cleared if it belongs to a library being deleted, so
                    // nothing keeps pointing at a removed item.
                    if (selectedLibrary.Contains(ActiveCue))
                    {
                        ActiveCue = null;
                    }

                    if (selectedLibrary != libraryToKeep)
                    {
                        Libraries.Remove(selectedLibrary);
                    }
                }

                SelectedLibraries.Clear();
                ActiveLibrary = Libraries.ElementAtOrDefault(oldIndex) ?? Libraries.FirstOrDefault();
                SelectedLibraries.Add(ActiveLibrary);
            }
        }

        /// <summary>
        /// All removals go into one undo commit, so a single undo restores every deleted playlist.
        /// Top-level playlists are removed from Playlists; nested ones are removed from their group
        /// parent, and a parent of any other type leaves the playlist in place.
        /// </summary>
        private void OnDeletePlaylistCommand()
        {
            Playlists.UndoStack.BeginCommit(UndoActionTypes.PlaylistsRemove.ToAction());
            foreach (var playlist in SelectedPlaylists.ToArray())
            {
                if ((playlist as Playlist<ProPresenterCue>)?.Contains(ActiveCue) == true)
                {
                    ActiveCue = null;
                }

                if (playlist.Parent == null)
                {
                    Playlists.RemovePlaylist(playlist);
                }
                else
                {
                    if (playlist.Parent is GroupPlaylist<ProPresenterCue> parent)
                    {
                        parent.RemoveChild(playlist);
                    }
                }
            }
            Playlists.UndoStack.EndCommit();
            ChangeUndoStack(Playlists?.UndoStack);
        }

        /// <summary>
        /// Duplicates all selected playlists and then routes undo to the playlist stack.
        /// </summary>
        private void OnDuplicatePlaylistCommand()
        {
            Playlists.Duplicate(SelectedPlaylists);
            ChangeUndoStack(Playlists?.UndoStack);
        }

        /// <summary>
        /// Imports dropped files and then places each result into the target playlist. The target
        /// is the drop parameter's playlist when it is a Playlist, otherwise the active playlist. A
        /// DropIndex below zero means append: dropping on a 5-item playlist starts inserting at 5.
        /// </summary>
        private void OnDropFilesCommand(DropFilesCommandParameters parameter)
        {
            IPlaylist<ProPresenterCue> targetPlaylist = parameter.TargetPlaylist as Playlist<ProPresenterCue> ?? ActivePlaylist;

            var index = parameter.DropIndex < 0 ? (targetPlaylist as IEnumerable<ProPresenterCue>)?.Count() ?? 0 : parameter.DropIndex;
            // A remote file is downloaded first, and its import starts from the download callback.
            if (parameter.RemoteFile != null)
            {
                parameter.RemoteFile.DownloadFile(f =>
                {
                    OperationQueued(new[] { new FileImportRequest(f.FullName) });
                });
            }
            else
            {
                OperationQueued(parameter.Filenames.Select(f => new FileImportRequest(f)).ToArray());
            }

            void OperationQueued(FileImportRequest[] requests)
            {
                var process = new ImportProcess(requests, _manager.ProCore, null, null)
                {
                    SelectedLibrary = parameter.TargetLibrary ?? ActiveLibrary,
                    SelectedPlaylist = targetPlaylist
                };

                foreach (var request in requests)
                {
                    // Each completion callback uses the shared index, incrementing it after use,
                    // so items land in consecutive slots in the order the imports finish. Media
                    // files are inserted directly. Presentations are matched by name in the
                    // library, or added as an unlinked cue when no match exists but the library
                    // has a location.
                    request.CompleteCallback = (o, n) =>
                                               {
                                                   if (targetPlaylist != null)
                                                   {
                                                       if (FilenameExtensions.IsMediaFile(n))
                                                       {
                                                           if (targetPlaylist is GeneralPlaylist generalPlaylist)
                                                           {
                                                               generalPlaylist.InsertMediaItem(n, index++);
                                                           }
                                                           else if (targetPlaylist is PCOPlaylist pcoPlaylist)
                                                           {
                                                               pcoPlaylist.InsertMediaItem(n, index++);
                                                           }
                                                       }
                                                       else
                                                       {
                                                           var library = request.TargetLibrary ?? process.SelectedLibrary;
                                                           var libraryItem = library?.FirstOrDefault(d => d.Name == Path.GetFileNameWithoutExtension(request.FinalName));
                                                           if (libraryItem != null)
                                                           {
                                                               if (targetPlaylist is GeneralPlaylist generalPlaylist)
                                                               {
                                                                   generalPlaylist.AddPresentationItem(new[] { (DocumentCue)libraryItem.Clone() }, index++);
                                                               }
                                                               else if (targetPlaylist is PCOPlaylist pcoPlaylist)
                                                               {
                                                                   pcoPlaylist.AddPresentationItem(new[] { (DocumentCue)libraryItem.Clone() }, index++);
                                                               }
                                                           }
                                                           else if (library?.Location != null)
                                                           {
                                                               var unlinkedItem = new UnlinkedDocumentCue(new RelativePath(n));
                                                               if (targetPlaylist is GeneralPlaylist generalPlaylist)
                                                               {
                                                                   generalPlaylist.AddPresentationItem(new[] { unlinkedItem }, index++);
                                                               }
                                                               else if (targetPlaylist is PCOPlaylist pcoPlaylist)
                                                               {
                                                                   pcoPlaylist.AddPresentationItem(new[] { unlinkedItem }, index++);
                                                               }
                                                           }
                                                       }
                                                   }
                                               };
                }

                process.StartImport();
            }
        }

        /// <summary>
        /// The index selects the target library. An out-of-range index gives null, and
        /// MoveToLibrary then does nothing.
        /// </summary>
        private void OnDropPresentationsCommand((IEnumerable<ProPresenterCue> cues, int index, bool moving) p)
        {
            var (cues, index, moving) = p;
            var targetLibrary = Libraries.ElementAtOrDefault(index);
            MoveToLibrary(targetLibrary, moving, cues);
        }

        /// <summary>
        /// Finds the library file behind the cue's presentation and makes that library and its
        /// matching cue active. It stops when either lookup fails.
        /// </summary>
        private void OnShowInLibraryCommand(IDocumentCue documentCue)
        {
            var library = Libraries.FindDocument(documentCue.DocumentAction.Presentation.SourceFile, out var targetLibrary);

            if (targetLibrary == null || library == null)
            {
                return;
            }

            ActiveLibrary = targetLibrary;
            ActiveCue = library;
        }

        private void OnMoveToLibraryCommand(Library library)
        {
            MoveToLibrary(library, false);
        }

        private void OnAddToLibraryCommand(Library library)
        {
            MoveToLibrary(library, true);
        }

        /// <summary>
        /// Moves or copies cues from the active library into another library, handling name
        /// conflicts. The cue sequence is a lazy iterator, so conflict prompts appear while
        /// Libraries.MoveTo enumerates it. MoveTo gets overwrite by reference, and the iterator
        /// writes that same captured variable, so a choice made mid-enumeration is visible through
        /// the reference.
        /// </summary>
        private void MoveToLibrary(Library library, bool isCopying, IEnumerable<ProPresenterCue> cues = null)
        {
            if (library == null)
            {
                return;
            }

            bool applyToAll = false, skip = false, overwrite = false, abort = false;
            ChangeUndoStack(Libraries.UndoStack);
            Libraries.MoveTo(ActiveLibrary, library, GetSelectedDocumentsNotAlreadyMoved(), ref overwrite, ref isCopying);

            IEnumerable<DocumentCue> GetSelectedDocumentsNotAlreadyMoved()
            {
                foreach (var presentation in (cues ?? SelectedCues).OfType<DocumentCue>())
                {
                    // A name conflict exists if the target library already lists a presentation
                    // with that name or one exists on disk. Once apply-to-all is chosen, no more
                    // prompts appear and the earlier skip or overwrite choice carries on.
                    if ((library.Any(d => d.DocumentAction.Presentation.Name == presentation.DocumentAction.Presentation.Name) || library.DoesPresentationExist(presentation.DocumentAction.Presentation.Name)) && !applyToAll)
                    {
                        ImportHelper.ResolveConflict(
                            presentation.DocumentAction.Presentation.Name,
                            (string)library.Location,
                            out applyToAll,
                            out skip,
                            out overwrite,
                            out abort,
                            FileExistsResult.ReplaceOrSkip);
                    }

                    // Worked example: if the first of three cues conflicts and the user picks skip
                    // with apply-to-all, the loop breaks and nothing more is moved. A plain skip
                    // drops only the current cue and resets skip so later cues are prompted again.
                    if (abort || (applyToAll && skip))
                    {
                        break;
                    }
                    else if (skip)
                    {
                        skip = false;
                        continue;
                    }
                    yield return presentation;
                }
            }
        }

        /// <summary>
        /// Local files carry PlaylistImportData, with the target playlist and drop index, so the
        /// import process itself places them. A downloaded remote file is imported without that
        /// data.
        /// </summary>
        private void OnDropPlaylistFilesCommand(DropFilesCommandParameters parameters)
        {
            if (parameters.RemoteFile != null)
            {
                parameters.RemoteFile.DownloadFile(f =>
                {
                    OperationQueued(new[] { new FileImportRequest(f.FullName) });
                });
            }
            else
            {
                OperationQueued(parameters.Filenames.Select(f => new FileImportRequest(f, new PlaylistImportData(PlaylistLocation.Library, false, parameters.TargetPlaylist, parameters.DropIndex))).ToArray());
            }

            void OperationQueued(FileImportRequest[] requests)
            {
                var process = new ImportProcess(requests, _manager.ProCore);
                process.StartImport();
            }
        }

        /// <summary>
        /// Inserts after the last selected cue, using positions in the unfiltered source. For
        /// example, with cues at 2 and 5 selected, the paste goes to 6; with no selection, to 0.
        /// </summary>
        private void OnPasteCuesCommand()
        {
            var insertIndex = SelectedCues.Any() ? SelectedCues.Max(c => CueCollection.IndexOf(c)) + 1 : 0;
            if (ActiveLibrary != null)
            {
                ClipboardManagerHelper.PasteIntoCollection(ActiveLibrary, insertIndex);
            }
            else if (ActivePlaylist is Playlist<ProPresenterCue> playlist)
            {
                ClipboardManagerHelper.PasteIntoCollection(playlist, insertIndex);
            }
        }

        /// <summary>
        /// Runs the copy command and then the paste command, so the copies land right after the
        /// last selected cue.
        /// </summary>
        private void OnDuplicateCuesCommand()
        {
            OnCopyCuesCommand();
            OnPasteCuesCommand();
        }

        /// <summary>
        /// Removes the selected cues, except placeholders, then makes the cue just before the
        /// removed block active. Deleting cues at 3 and 4 gives newIndex 2, and that cue keeps its
        /// position because earlier items are untouched. A result of -1 falls back to the first
        /// cue.
        /// </summary>
        private void OnDeleteCuesCommand()
        {
            var cues = SelectedCues.Where(c => c.Type != CueType.Placeholder).ToArray();
            if (!cues.Any())
            {
                return;
            }

            var newIndex = cues.Min(c => CueCollection.IndexOf(c)) - 1;

            // Removing items from a playlist needs no confirmation. Removing from a library asks
            // first and only removes on confirmation.
            if (ActivePlaylist is Playlist<ProPresenterCue> playlist)
            {
                playlist.RemoveItems(cues);
                ChangeUndoStack(Playlists?.UndoStack);
            }
            else
            {
                var messageBuilder = new StringBuilder();
                if (cues.Length == 1)
                {
                    messageBuilder.Append(string.Format(LocalizedStrings.Get("LIBRARY_PLAYLIST_ALERT_REMOVE_PRESENTATION_message"), cues[0].Name));
                    messageBuilder.Append(Environment.NewLine);
                    messageBuilder.Append(LocalizedStrings.Get("LIBRARY_PLAYLIST_ALERT_REMOVE_PRESENTATION_info"));
                }
                else
                {
                    messageBuilder.Append(string.Format(LocalizedStrings.Get("LIBRARY_PLAYLIST_ALERT_REMOVE_PRESENTATION_PLURAL_message"), cues.Length));
                    messageBuilder.Append(Environment.NewLine);
                    messageBuilder.Append(LocalizedStrings.Get("LIBRARY_PLAYLIST_ALERT_REMOVE_PRESENTATION_PLURAL_info"));
                }
                var value = MessageDialogService.ShowSimpleContent(string.Empty, messageBuilder.ToString(), true);
                if (value)
                {
                    ActiveLibrary?.Remove(cues.Cast<DocumentCue>());
                    ChangeUndoStack(Libraries.UndoStack);
                }
            }

            // The active cue and selection are reset even when the library deletion was cancelled.
            ActiveCue = CueCollection.ElementAtOrDefault(newIndex) ?? CueCollection.FirstOrDefault();

            SelectedCues.Clear();
            if (ActiveCue != null)
            {
                SelectedCues.Add(ActiveCue);
            }
        }

        /// <summary>
        /// Only CustomPresentation instances receive the template; other presentation types among
        /// the selection are skipped.
        /// </summary>
        private void OnSelectTemplateCommand(TemplateSlide template)
        {
            TemplateHelper.AssignTemplateToSelectedPresentation(template, SelectedActiveCues.Select(d => d.DocumentAction?.Presentation).Where(p => p != null).OfType<CustomPresentation>().ToArray());
        }

        /// <summary>
        /// Acts on SelectedCue, not ActiveCue. The can-execute check makes sure it has a
        /// DocumentAction.
        /// </summary>
        private void OnSelectArrangementCommand(Arrangement arrangement)
        {
            ((IDocumentCue)SelectedCue).DocumentAction.ActiveArrangement = arrangement;
        }

        /// <summary>
        /// Images and both video kinds are triggered as backgrounds, and audio through the audio
        /// path. Other media types do nothing.
        /// </summary>
        private void OnTriggerMediaItemCommand(MediaCue mediaCue)
        {
            switch (mediaCue.MediaAction.Media.MediaType)
            {
                case MediaType.Image:
                case MediaType.Video:
                case MediaType.Video2D:
                    _service.TriggerBackground(mediaCue, ActiveGeneralPlaylist, CueLocation.Library);
                    break;
                case MediaType.Audio:
                    _service.TriggerAudio(mediaCue, ActiveGeneralPlaylist, CueLocation.Playlist);
                    break;
            }
        }

        /// <summary>
        /// Refreshes the selected PCO playlists, or the active one when none is selected, after
        /// checking internet access. Playlists without a plan are skipped. A refreshed plan updates
        /// the playlist, matches its songs and activates its first item. A null result removes the
        /// playlist and clears the consumer's busy state.
        /// </summary>
        private void OnRefreshPCOPlaylistCommand()
        {
            if (!InternetAccessCheck.IsInternetAvailable())
            {
                MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("LIBRARY_PLAYLIST_ALERT_NO_INTERNET_message"), DefaultButtons.OK);
                return;
            }
            var playlists = SelectedPlaylists.OfType<PCOPlaylist>();
            if (playlists.Empty() && ActivePlaylist is PCOPlaylist playlist)
            {
                playlists = playlist.ToEnumerable();
            }

            foreach (var p in playlists.Where(p => p.PCOPlan != null))
            {
                _manager.PCOConsumer.RefreshPCOPlan(p.PCOPlan, refreshedPlan =>
                {
                    if (refreshedPlan != null)
                    {
                        p.Refresh(refreshedPlan);
                        _libraryService.MatchSongsInteractor.Execute(refreshedPlan, p);
                        ActiveCue = p.FirstOrDefault();
                    }
                    else
                    {
                        Playlists.RemovePlaylist(p);
                        _manager.PCOConsumer.IsPCOBusy = false;
                        _manager.PCOConsumer.PCOBusyMessage = string.Empty;
                    }
                });
            }
        }

        /// <summary>
        /// Conversion, activation and the undo/redo pair share one commit, so undoing also switches
        /// back to the original active playlist. The last converted playlist becomes active, and
        /// ActivateItems is a local function defined below its first use.
        /// </summary>
        private void OnConvertPCOPlaylistCommand()
        {
            var playlists = SelectedPlaylists.OfType<PCOPlaylist>();
            Playlists.UndoStack.BeginCommit(UndoActionTypes.LibraryPLaylistConvertPCOPlaylist.ToAction());
            var convertedPlaylists = Playlists.ConvertToStandardPlaylist(playlists);
            var originalPlaylist = ActivePlaylist;
            var convertedPlaylist = convertedPlaylists.LastOrDefault();
            Action undo = () => ActivateItems(originalPlaylist);
            Action redo = () => ActivateItems(convertedPlaylist);
            Playlists.UndoStack.Commit(undo, redo);
            ActivateItems(convertedPlaylist);
            void ActivateItems(IPlaylist<ProPresenterCue> playlist)
            {
                ActivePlaylist = playlist;
                ActiveCue = playlist is Playlist<ProPresenterCue> pl ? pl.FirstOrDefault() : null;
            }
            Playlists.UndoStack.EndCommit();
        }

        /// <summary>
        /// The header is inserted at the active cue's index in FilteredItems; IndexOf gives -1 when
        /// the active cue is not among them. A general playlist takes priority over a PCO playlist,
        /// and the new header becomes the active cue.
        /// </summary>
        private void OnAddNewHeaderCommand()
        {
            RenameNextItem = true;
            if (ActiveGeneralPlaylist != null)
            {
                ActiveCue = ActiveGeneralPlaylist.AddHeaderPlaylistItem(
                    LocalizedStrings.Get("LIBRARY_PLAYLIST_NEW_HEADER_name"),
                    ((Playlist<ProPresenterCue>)ActiveGeneralPlaylist).FilteredItems.IndexOf(ActiveCue));
            }
            else if (ActivePCOPlaylist != null)
            {
                ActiveCue = ActivePCOPlaylist.AddHeaderPlaylistItem(
                    LocalizedStrings.Get("LIBRARY_PLAYLIST_NEW_HEADER_name"),
                    ((Playlist<ProPresenterCue>)ActivePCOPlaylist).FilteredItems.IndexOf(ActiveCue));
            }
        }

        /// <summary>
        /// Same placement and priority as headers, but creates a placeholder item.
        /// </summary>
        private void OnAddNewPlaceholderCommand()
        {
            RenameNextItem = true;
            if (ActiveGeneralPlaylist != null)
            {
                ActiveCue = ActiveGeneralPlaylist.AddPlaceholderPlaylistItem(
                    LocalizedStrings.Get("LIBRARY_PLAYLIST_NEW_PLACEHOLDER_name"),
                    ((Playlist<ProPresenterCue>)ActiveGeneralPlaylist).FilteredItems.IndexOf(ActiveCue));
            }
            else if (ActivePCOPlaylist != null)
            {
                ActiveCue = ActivePCOPlaylist.AddPlaceholderPlaylistItem(
                    LocalizedStrings.Get("LIBRARY_PLAYLIST_NEW_PLACEHOLDER_name"),
                    ((Playlist<ProPresenterCue>)ActivePCOPlaylist).FilteredItems.IndexOf(ActiveCue));
            }
        }

        /// <summary>
        /// The new group goes into the current group, or top level, at the position from
        /// FindInsertIndex, and it becomes active.
        /// </summary>
        private void OnAddNewGroupPlaylistCommand()
        {
            RenameNextItem = true;
            ActivePlaylist = Playlists.AddNewGroupPlaylist(FindCurrentGroup(), FindInsertIndex());
        }

        private void OnAddNewPlaylistCommand()
        {
            RenameNextItem = true;
            ActivePlaylist = Playlists.AddNewPlaylist(string.Empty, FindCurrentGroup(), FindInsertIndex());
        }

        /// <summary>
        /// Exports the given or active playlist together with the selected ones, each included once
        /// by ID. Shared (PCO) playlists are first converted to standard playlists on the playlist
        /// undo stack. If any conversion returns null, the whole export is abandoned.
        /// </summary>
        private void OnExportPlaylistCommand(IPlaylist<ProPresenterCue> playlist)
        {
            playlist = playlist ?? ActivePlaylist;
            // Make array of all playlists (selected and active) but only include each playlist once
            var playlistArray = SelectedPlaylists.Concat(playlist.ToEnumerable()).NonNull().Distinct(i => i.ID).ToArray();

            // Go through array and convert any PCOPlaylist to a GeneralPlaylist
            foreach (var p in playlistArray.Where(p => p.Type == PlaylistType.Shared).ToArray())
            {
                var cPlaylist = PCOPlaylistHelper.ConvertToStandardPlaylist(p as PCOPlaylist, Playlists.UndoStack);
                if (cPlaylist == null)
                {
                    return;
                }
                playlistArray[playlistArray.IndexOf(p)] = cPlaylist;
            }
            _libraryService.Export.Playlists(playlistArray);
        }

        private void OnExportToTextCommand()
        {
            _libraryService.Export.ToText(SelectedActiveCues);
        }

        private void OnExportToPro7Command()
        {
            _libraryService.Export.Presentations(SelectedActiveCues);
        }

        private void OnExportToBundleCommand()
        {
            _libraryService.Export.ToBundle(SelectedActiveCues);
        }

        /// <summary>
        /// The new PCO playlist is placed like any new playlist, and its first item becomes the
        /// active cue.
        /// </summary>
        public PCOPlaylist AddPCOPlaylist(PCOPlan pcoPlan)
        {
            var newPlaylist = Playlists.AddNewPCOPlaylist(pcoPlan, FindCurrentGroup(), FindInsertIndex());
            ActiveCue = newPlaylist.FirstOrDefault();
            return newPlaylist;
        }

        /// <summary>
        /// A selected group wins. Otherwise the active playlist's parent is used when it is a
        /// GeneralGroupPlaylist, else null for top level.
        /// </summary>
        private GeneralGroupPlaylist FindCurrentGroup()
        {
            return SelectedPlaylists.FirstOrDefaultOf<GeneralGroupPlaylist>() ?? ActivePlaylist?.Parent as GeneralGroupPlaylist;
        }

        /// <summary>
        /// Examples: with a group selected, insert at its end (its Count). With no active playlist,
        /// insert at the end of the top level. A Library-type active playlist gives -1. A top-level
        /// active playlist at index 3 gives 4. A nested one gives its index in the group plus one,
        /// or -1 when the parent is not a GeneralGroupPlaylist.
        /// </summary>
        private int FindInsertIndex()
        {
            if (SelectedPlaylists.FirstOrDefault() is GeneralGroupPlaylist group)
            {
                return group.Count;
            }

            if (ActivePlaylist == null)
            {
                return Playlists.Count;
            }

            if (ActivePlaylist.Type == PlaylistType.Library)
            {
                return -1;
            }
            if (ActivePlaylist.Parent == null)
            {
                return Playlists.IndexOf(ActivePlaylist) + 1;
            }
            return ((ActivePlaylist.Parent as GeneralGroupPlaylist)?.IndexOf(ActivePlaylist) ?? -2) + 1;
        }

        /// <summary>
        /// Sums the durations of the media cues in the filtered view, in minutes; for example, 2.5
        /// and 3 minutes give 5.5. Cues without a MediaAction count as zero. With no view, an empty
        /// array gives zero.
        /// </summary>
        private string GetTotalPlayLength()
        {
            var length = TimeSlice.FromMinutes((CollectionViewCues?.OfType<IMediaCue>() ?? new IMediaCue[0]).Where(m => m.MediaAction != null).Sum(m => m.MediaAction.MediaDuration.TotalMinutes));
            return TimeHelper.GetFormattedTotalLength(length);
        }

        /// <summary>
        /// After an import, makes the first imported item, by name, active in its playlist or
        /// library, and adds the imported documents to a general target playlist. Cancelled imports
        /// and imports with no named result are ignored.
        /// </summary>
        protected void OnImportCompleted(ImportProcess process)
        {
            if (process.ImportCanceled)
            {
                return;
            }

            var firstRequest = process.CompletedRequests.Where(r => !string.IsNullOrWhiteSpace(r.FinalName)).OrderBy(r => r.FinalName).FirstOrDefault();
            var targetLibrary = (firstRequest as FileImportRequest)?.TargetLibrary ?? process.SelectedLibrary;
            var requestName = firstRequest?.FinalName ?? string.Empty;
            var playlist = process.SelectedPlaylist;
            if (targetLibrary == null || firstRequest == null)
            {
                return;
            }

            // File-based names lose their extension: "Song.pro" becomes "Song", and "A.b.pro"
            // becomes "A.b" because the last dot is used. Memory imports keep the name as it is.
            if (!(firstRequest is MemoryImportRequest) && requestName.Contains('.'))
            {
                requestName = requestName.Substring(0, firstRequest.FinalName.LastIndexOf('.'));
            }

            ProPresenterCue cue = FindCue();
            if (cue != null)
            {
                if (cue is UnlinkedDocumentCue unlinked)
                {
                    unlinked.Resolved += Resolved;
                }
                SetActive();
            }
            else
            {
                // The cue may not be in the library yet, so the handler waits for the library to
                // change, activates the cue once it appears, and then unsubscribes.
                targetLibrary.CollectionChanged += CollectionChanged;
            }

            void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                cue = FindCue();
                if (cue != null)
                {
                    SetActive();
                    targetLibrary.CollectionChanged -= CollectionChanged;
                }
            }

            // When the unlinked cue resolves, it is swapped for the resolved one, but only if an
            // unlinked cue with the same name is still active. The handler unsubscribes on its
            // first call.
            void Resolved(UnlinkedDocumentCue unlinked, DocumentCue resolved)
            {
                unlinked.Resolved -= Resolved;
                if (ActiveCue is UnlinkedDocumentCue u && u.Name == unlinked.Name)
                {
                    ActiveCue = resolved;
                }
            }

            // Looks in the target playlist first and falls back to the library, matching on Name.
            ProPresenterCue FindCue()
            {
                return (ProPresenterCue)((Playlist<ProPresenterCue>)playlist)?.FirstOrDefault(c => c.Name == requestName) ?? targetLibrary.FirstOrDefault(c => c.Name == requestName);
            }

            // With a target playlist, that playlist is activated, and the cue is activated only if
            // it is a general playlist containing a cue of that name. Otherwise the target library
            // is activated, and the cue only if the library holds that name.
            void SetActive()
            {
                var active = false;
                if (playlist != null)
                {
                    if (playlist != null)
                    {
                        ActivePlaylist = playlist;
                    }
                    if (ActivePlaylist is GeneralPlaylist generalPlaylist)
                    {
                        active = generalPlaylist.Any(c => c.Name == cue.Name);
                    }
                }
                else
                {
                    ActiveLibrary = targetLibrary;
                    active = ActiveLibrary?.Any(d => d.Name == cue.Name) == true;
                }

                if (active)
                {
                    ActiveCue = cue;
                }
            }

            AddImportedDocumentsToPlaylist(playlist, process.CompletedRequests.OfType<FileImportRequest>(), process.SelectedLibrary);
        }

        /// <summary>
        /// Only general playlists get items, and only for imports whose result is a ProPresenter
        /// presentation file. Each item is the library's cue with that name, or an unlinked cue
        /// whose path joins CommonPaths.Libraries, the library name and FinalName plus
        /// FileExtension. An item is skipped when the playlist already has an entry with the same
        /// source path, so repeated imports do not duplicate it.
        /// </summary>
        private void AddImportedDocumentsToPlaylist(IPlaylist<ProPresenterCue> playlist, IEnumerable<FileImportRequest> importRequests, Library fallbackLibrary)
        {
            if (playlist is GeneralPlaylist generalPlaylist)
            {
                foreach (var importRequest in importRequests.Where(f => !string.IsNullOrEmpty(f.FinalName) && f.FileExtension.IsProPresentationFile()))
                {
                    var library = importRequest.TargetLibrary ?? fallbackLibrary;
                    if (library != null)
                    {
                        var target = (ProPresenterCue)library.FirstOrDefault(d => d.Name == importRequest.FinalName) ?? new UnlinkedDocumentCue(new RelativePath(Path.Combine(CommonPaths.Libraries, library.Name, importRequest.FinalName + importRequest.FileExtension)));
                        var source = (target as DocumentCue)?.DocumentAction.Presentation.SourceFile ?? (target as UnlinkedDocumentCue)?.DocumentPath;
                        if (generalPlaylist.Select(p => (p as DocumentCue)?.DocumentAction.Presentation.SourceFile ?? (p as UnlinkedDocumentCue)?.DocumentPath).NonNull().Contains(source) == false)
                        {
                            generalPlaylist.AddItem(target);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the library document behind the live slide on the given output, activates its
        /// library, and makes that cue both active and the only selection. If the slide has no
        /// parent presentation or the file is not found, nothing changes.
        /// </summary>
        private void OnShowTriggered(OutputDestination destination)
        {
            var presentation = _manager.ActiveSlides[destination].Source.ParentPresentation;
            if (presentation != null)
            {
                var library = Libraries.FindDocument(presentation.SourceFile, out var containingLibrary);
                if (library != null)
                {
                    ActiveLibrary = containingLibrary;
                    ActiveCue = library;
                    SelectedCues.Clear();
                    SelectedCues.Add(library);
                }
            }
        }

        /// <summary>
        /// Selects the active cue's library document without changing ActiveCue.
        /// </summary>
        private void OnRevealInLibraryCommand()
        {
            var document = Libraries.FindDocument(ActiveDocumentCue.DocumentAction.Presentation.SourceFile, out var library);
            if (document == null || library == null)
            {
                return;
            }

            ActiveLibrary = library;
            SelectedCues.Clear();
            SelectedCues.Add(document);
        }

        /// <summary>
        /// Routes undo to whatever has focus: the playlist tree uses the playlists stack, the
        /// library list the libraries stack, and anything else the active presentation's stack. A
        /// null stack leaves the current one in place.
        /// </summary>
        private void OnGotFocusCommand(DependencyObject newFocus)
        {
            var playlistTreeView = newFocus.FindVisualParent<PlaylistTreeView>(true);
            var libraryListBox = newFocus.FindVisualParent<LibraryListBox>(true);
            var presentation = (ActiveCue as IDocumentCue)?.DocumentAction?.Presentation;
            var stack = playlistTreeView != null ? Playlists.UndoStack : libraryListBox != null ? Libraries.UndoStack : presentation?.UndoStack;
            ChangeUndoStack(stack);
        }

        private void OnLibraryNavigationCrestedCommand()
        {
            // GetPlaylists returns the tree's playlists, and First() relies on the can-execute
            // check that Playlists is not empty.
            var playlist = PlaylistHelper.GetPlaylists(Playlists).First();
            ActivePlaylist = playlist;
            SelectedPlaylists.Clear();
            SelectedPlaylists.Add(playlist);
        }

        private void OnPlaylistNavigationCrestedCommand()
        {
            // Last() relies on the can-execute check that at least one library exists.
            var library = Libraries.Last();
            ActiveLibrary = library;
            SelectedLibraries.Clear();
            SelectedLibraries.Add(library);
        }

        private void OnChangeHeaderColorCommand(Color selectedColor)
        {
            // Only header cues in the selection are recoloured; other selected cues are left
            // alone.
            SelectedCues.OfType<IHeaderCue>().ForEach(c => c.HeaderAction.Color = selectedColor);
        }

        /// <summary>
        /// The refresh afterwards moves the changed cues between the visible and hidden views.
        /// </summary>
        private void OnToggleVisibilityCommand(ProPresenterCue cue, bool isHidden)
        {
            if (SelectedCues.Contains(cue))
            {
                SelectedCues.ForEach(c => c.IsHidden = isHidden);
            }
            else
            {
                cue.IsHidden = isHidden;
            }

            UpdateFilteredCues();
        }

        /// <summary>
        /// Clears IsHidden on every item of the active playlist and then refreshes the views.
        /// </summary>
        private void OnUnhideAllItems()
        {
            if (ActivePlaylist is Playlist<ProPresenterCue> playlist)
            {
                playlist.ForEach(c => c.IsHidden = false);
            }

            UpdateFilteredCues();
        }

        /// <summary>
        /// Null stacks are ignored, so listeners keep the previously announced stack.
        /// </summary>
        private void ChangeUndoStack(UndoStack undoStack)
        {
            if (undoStack != null)
            {
                StackChanged?.Invoke(undoStack);
            }
        }

        private bool AreAnyCuesSelected()
        {
            return SelectedCues.Any();
        }

        /// <summary>
        /// Linked cues block copy, paste, duplicate and delete through the can-execute methods
        /// below.
        /// </summary>
        private bool AreAnyCuesLinked()
        {
            return SelectedCues.Any(c => c is ILinkableCue lc && lc.IsLinked);
        }

        private bool AreAnyActiveCuesSelected()
        {
            return SelectedActiveCues.Any();
        }

        /// <summary>
        /// When MultiTracks presentations are among the targets, text export needs all of them to
        /// be available. For example, a custom presentation plus an unavailable MultiTracks one
        /// gives false. Without MultiTracks presentations, any target is enough.
        /// </summary>
        private bool OnCanExportAsText()
        {
            var selectedActiveCues = SelectedActiveCues.ToList();
            var multiTrackCues = selectedActiveCues.Where(c => c.DocumentAction.Presentation is MultiTracksPresentation).ToList();
            if (multiTrackCues.Any())
            {
                if (selectedActiveCues.Any())
                {
                    return multiTrackCues.All(c => ((MultiTracksPresentation)c.DocumentAction.Presentation).IsAvailable);
                }

                return false;
            }

            return selectedActiveCues.Any();
        }

        /// <summary>
        /// A calendar event can activate a playlist, select and trigger a cue, and run a macro,
        /// each independently. The cue is the event's own cue or the target playlist's first item.
        /// A document cue triggers the first enabled cue of its active arrangement, and a media cue
        /// triggers its media against the active playlist.
        /// </summary>
        private void CalendarEventTriggered(Event calendarEvent)
        {
            if (calendarEvent.TargetPlaylist != null)
            {
                ActivePlaylist = calendarEvent.TargetPlaylist;
            }

            var cue = calendarEvent.TargetCue ?? calendarEvent.TargetPlaylist?.FirstOrDefault();
            if (cue != null)
            {
                SelectedCues.Clear();
                SelectedCues.Add(cue);
                ActiveCue = cue;
                if (ActiveCue is IDocumentCue documentCue && documentCue.DocumentAction != null)
                {
                    _libraryService.Calendar.TriggerSlide(documentCue.DocumentAction?.ActiveArrangement.ArrangedCues.FirstOrDefault(c => c.IsEnabled));
                }
                else if (ActiveCue is IMediaCue mediaCue && mediaCue.MediaAction != null)
                {
                    _libraryService.Calendar.TriggerMedia(mediaCue.MediaAction, ActivePlaylist as Playlist<ProPresenterCue>);
                }
            }

            if (calendarEvent.TargetMacro != null)
            {
                _libraryService.Calendar.TriggerMacro(calendarEvent.TargetMacro);
            }
        }

        /// <summary>
        /// Once authorized, every unavailable MultiTracks presentation in a non-library active
        /// playlist is refreshed. Otherwise only the active cue's presentation is refreshed, when
        /// it is an unavailable MultiTracks presentation.
        /// </summary>
        private void OnMultiTracksConsumerSubscriptionAuthorizationUpdated()
        {
            OnPropertyChanged(nameof(IsPresenationAvailable));
            if (_manager?.MultiTracksConsumer?.IsAuthorized == true)
            {
                if (ActivePlaylist is Playlist<ProPresenterCue> activePlaylist && activePlaylist.Type != PlaylistType.Library)
                {
                    activePlaylist.Where(p => p is IDocumentCue).Cast<IDocumentCue>().Where(d => d.DocumentAction?.PresentationType == PresentationType.MultiTracks && !d.DocumentAction.Presentation.IsAvailable).Distinct(d => d.DocumentAction.Presentation.ID).Select(d => (MultiTracksPresentation)d.DocumentAction.Presentation).ToArray().ForEach(p => _manager.MultiTracksConsumer.RefreshAuthorization(p));
                }
                else
                {
                    if (ActiveCue is IDocumentCue documentCue)
                    {
                        if (documentCue is { } dc && dc.DocumentAction?.PresentationType == PresentationType.MultiTracks && !dc.DocumentAction?.Presentation.IsAvailable == true)
                        {
                            _manager.MultiTracksConsumer.RefreshAuthorization((MultiTracksPresentation)documentCue.DocumentAction.Presentation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resizes every selected presentation, not just the first one that Size reports.
        /// </summary>
        public void ChangeSize(Vector2<double> size)
        {
            SizeableTargets.ForEach(p => p.ChangeSize(size));
            OnPropertyChanged(nameof(Size));
        }

        /// <summary>
        /// Changing destinations does not change the selection collection, so its changed handler
        /// does not fire. The shared destination is therefore recomputed explicitly at the end.
        /// </summary>
        private void OnChangeOutputDestinationCommandExecuted(OutputDestination destination)
        {
            var cueList = SelectedCues.Where(c => c is IDocumentCue).Cast<IDocumentCue>().ToList();
            if (!cueList.Any())
            {
                return;
            }
            foreach (var cue in cueList)
            {
                cue.DocumentAction.Destination = destination;
            }

            UpdateSelectedCuesDestination();
        }

        /// <summary>
        /// Non-PCO cues are returned as they are. A PCO cue is converted from its document action
        /// if it has one, else its media action, else its header action, and null comes back when
        /// none of these yields a cue.
        /// </summary>
        internal static ProPresenterCue ToStandardCue(ProPresenterCue cue)
        {
            if (!(cue is PCOCueBase pcoCue))
            {
                return cue;
            }

            var documentAction = pcoCue.DocumentAction;
            ProPresenterCue result = documentAction != null ? CueHelper.ToCue(documentAction) : null;
            if (result == null)
            {
                var mediaAction = pcoCue.MediaAction;
                result = mediaAction != null ? CueHelper.ToCue(mediaAction) : null;
                if (result == null)
                {
                    if (!(pcoCue is IHeaderCue headerCue) || headerCue.HeaderAction == null)
                    {
                        return null;
                    }
                    result = CueHelper.ToCue(headerCue.HeaderAction);
                }
            }

            return result;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only the active library's write queue is committed.
        /// </summary>
        public void CommitAllInWriteQueue()
        {
            _activeLibrary?.CommitAllInWriteQueue();
        }

        #endregion

        #region Input Handlers
        /// <summary>
        /// A placeholder unlinks its action and a PCO cue unlinks itself; both checks run, so a cue
        /// matching both gets both.
        /// </summary>
        private void OnUnlinkItemCommandExecute(ProPresenterCue cue)
        {
            if (cue is PlaceholderCue placeholder)
            {
                placeholder.PlaceholderAction.Unlink();
            }

            if (cue is PCOCueBase pco)
            {
                pco.UnlinkItem();
            }
        }

        /// <summary>
        /// Unlinking works on one cue at a time, so a multi-selection disables it even when the
        /// clicked cue is linked.
        /// </summary>
        private bool OnUnlinkItemCommandCanExecute(ProPresenterCue cue)
        {
            if (SelectedCues.Count > 1)
            {
                return false;
            }

            return cue is ILinkableCue lc && lc.IsLinked;
        }

        private bool OnCopyCuesCommandCanExecute()
        {
            return AreAnyCuesSelected() && !AreAnyCuesLinked();
        }

        /// <summary>
        /// Besides a selection with no linked cues, pasting needs cue-compatible clipboard content
        /// and an active library or playlist to receive it.
        /// </summary>
        private bool OnPasteCuesCommandCanExecute()
        {
            if (!AreAnyCuesSelected() || AreAnyCuesLinked())
            {
                return false;
            }

            return ClipboardManagerHelper.CanPasteIntoCollection<ProPresenterCue>() && (ActiveLibrary != null || ActivePlaylist != null);
        }

        private bool OnDuplicateCuesCommandCanExecute()
        {
            if (!AreAnyCuesSelected() || AreAnyCuesLinked())
            {
                return false;
            }

            return ActiveLibrary != null || ActivePlaylist != null;
        }

        private bool OnDeleteCuesCommandCanExecute()
        {
            if (!AreAnyCuesSelected() || AreAnyCuesLinked())
            {
                return false;
            }

            return ActiveLibrary != null || ActivePlaylist != null;
        }

        #endregion
    }
}
