/*
 * Drives the Bible panel. It keeps one working presentation and rebuilds its slides from the
 * reference text, the primary and secondary translations, the chosen template and the display
 * options, and it lets the user trigger, copy or save those slides. Every option change, template
 * edit or reference change calls UpdateContent, which only raises a flag and starts a half-second
 * DispatcherTimer. On a later tick, UpdatePresentationContent parses the reference if needed and
 * queues slide generation on the shared worker pool, which reports progress back through the UI
 * dispatcher. Most options are written back to BibleSettings.Settings as they change. Keyword
 * search, the search target, and installing or uninstalling free and purchased bibles through the
 * registration client and bible provider are handled here as well.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.DO.Transitions;
using Pro.UI.Components;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.Controller.Playback;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Bibles;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Searching;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ProPresenter.UI.Flyouts;
using ProPresenter.UI.ViewModels;
using ProPresenter.UI.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Pro.Common.Components;
using System.Windows.Threading;
using Pro.Common.Background;
using System.Collections.ObjectModel;
using System.Windows;
using ProPresenter.DO.Slide;
using System.Collections.Specialized;
using ProPresenter.DO.OutputConfiguration;
using Pro.Registration;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.UI.Workspace;
using Pro.Common.Time;
using ProPresenter.DO.Label;
using ProPresenter.UI.Bibles;
using System.Windows.Input;
using ProPresenter.DO.Arrangements;
using Pro.DO.Label;
using System.Windows;
using Pro.Localization;
using ProPresenter.DO.Transitions;
using ProPresenter.DO.PanelViewSettings;

namespace ProPresenter.ViewModels
{
    /// <summary>
	/// ViewModel for all bible-related UI-operations
	/// </summary>
	public class BibleVM : LinkedNotifyPropertyChangedBase, IBiblesVM
    {
        #region Fields

        private readonly CoreManager _manager;
        /// <summary>
        /// Triggers slides with LocalAdmin as the source; both slide-trigger commands go through
        /// it.
        /// </summary>
        private readonly ITriggering _service;
        private readonly RegistrationClient _registrationClient;
        private readonly BibleProvider _bibleProvider;

        private string _referenceText = string.Empty;
        private TransitionParameters _selectedTransition;
        /// <summary>
        /// When true, the next content update reparses ReferenceText into _startReference and
        /// _endReference. It starts true so the text restored from settings is parsed on the first
        /// update.
        /// </summary>
        private bool _referenceNeedsUpdate = true;
        /// <summary>
        /// Set by UpdateContent and cleared by the timer tick just before it starts an update, so
        /// any number of requests between ticks collapse into one regeneration.
        /// </summary>
        private bool _contentNeedsUpdate;
        /// <summary>
        /// Set only while RemapTranslations rewrites each translation's elements, so the
        /// translation handlers do not schedule updates for every assignment.
        /// </summary>
        private bool _ignoreTranslationChanges;
        /// <summary>
        /// True from the moment slide generation is queued until the worker job's finally block.
        /// While it is set the timer skips its work, and a pending request waits for a later tick.
        /// </summary>
        private bool _updateInProgress;
        private bool _searchInProgress;
        /// <summary>
        /// The first generated update ignores the undo stack, so the initial slides are never
        /// recorded as an undoable change.
        /// </summary>
        private bool _firstContentUpdate = true;

        /// <summary>
        /// The inclusive verse range behind the current slides. Both ends must be valid for the
        /// verse navigation commands and for generation to run.
        /// </summary>
        private BibleReference _startReference;
        private BibleReference _endReference;

        private TemplateSlide _selectedTemplate;
        private IPanelViewSettings _viewSettings = new ThumbnailViewSettings();
        private BibleTranslation _searchTargetBible;
        /// <summary>
        /// Null when there is no search target or its bible is not loaded; SearchKeywordCommand
        /// cannot execute while it is null.
        /// </summary>
        private BibleSearchEngine _searchEngine;
        /// <summary>
        /// These option fields are seeded from the persisted settings, and each property setter
        /// below writes its new value back.
        /// </summary>
        private int _panelRowCapacity = BibleSettings.Settings.PanelRowCapacity;
        private bool _showVerseNumbers = BibleSettings.Settings.ShowVerseNumbers;
        private bool _breakOnNewVerse = BibleSettings.Settings.BreakOnNewVerse;
        private bool _displayTranslation = BibleSettings.Settings.DisplayTranslation;
        private bool _preserveFontColor = BibleSettings.Settings.PreserveFontColor;
        private ReferenceType _referenceType = BibleSettings.Settings.ReferenceType;
        private Library _selectedImportLibrary;
        /// <summary>
        /// Held in fields so NotifyCanExecuteChanged can be raised on the same instances the view
        /// is bound to. The other command properties create a new RelayCommand on every read.
        /// </summary>
        private readonly RelayCommand<AvailablePurchasedBible> _installPurchasedBibleCommand;
        private readonly RelayCommand<AvailablePurchasedBible> _uninstallPurchasedBibleCommand;
        private readonly RelayCommand<AvailableFreeBible> _installFreeBibleCommand;
        private readonly RelayCommand<AvailableFreeBible> _uninstallFreeBibleCommand;

        /// <summary>
        /// Debounce timer for content updates. Nothing here stops it, so after the first
        /// UpdateContent it keeps ticking and does work only when _contentNeedsUpdate is set.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer {Interval = TimeSpan.FromSeconds(0.5)};
        /// <summary>
        /// True after next/previous slide navigation; false after a slide is clicked or the manager
        /// reports a new non-null active slide.
        /// </summary>
        private bool _scrollToSlide = true;
        private bool _isSlidesCancelled;
        private double _slidesProgress;
        private bool _isGeneratingSlides;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The slides selected in the panel; CopyCommand copies their sources.
        /// </summary>
        public ObservableCollection<ArrangedCue> SelectedItems { get; } = new ObservableCollection<ArrangedCue>();
        public LoadedBibleCollection LoadedBibles => _bibleProvider.LoadedBibles;

		public INotifyEnumerableChanged<IGrouping<string, AvailableBibleBase>> AvailablePurchasedBibles
		{
			get
			{
                // Purchased bibles grouped under "Name (TrackingAbbreviation)". The adapter wraps
                // a fixed array built on each read, so the view refreshes only when the
                // constructor's AvailableBibles handler raises PropertyChanged for this property.
                return new StaticCollectionAdapter<IGrouping<string, AvailableBibleBase>>(_bibleProvider.AvailableBibles.OfType<AvailablePurchasedBible>().GroupBy(b => $"{b.Name} ({b.TrackingAbbreviation})").ToArray());
			}
		}

        public INotifyEnumerableChanged<IGrouping<string, AvailableBibleBase>> AvailableFreeBibles
        {
            get
            {
                // Free bibles grouped by language, as a snapshot built on each read, like the
                // purchased list.
                return new StaticCollectionAdapter<IGrouping<string, AvailableBibleBase>>(_bibleProvider.AvailableBibles.OfType<AvailableFreeBible>().GroupBy(b => b.Language).ToArray());
            }
        }

        public bool IsRegistered => _registrationClient.IsRegistered;
        public bool RegistrationActionInProgress => _registrationClient.ActionInProgress;

        public bool AnyBibleLoaded => LoadedBibles.Any();
        public BibleTranslationCollection Translations => BibleSettings.Settings.BibleSearchTranslations;
        /// <summary>
        /// The loaded bible that matches the primary translation's abbreviation. It is null when no
        /// primary abbreviation is set or that bible is not loaded, and UpdatePresentationContent
        /// then does nothing.
        /// </summary>
        public BibleBase ActiveBible => LoadedBibles.GetLoadedBible(Translations.PrimaryTranslation?.Abbreviation);
        /// <summary>
        /// Translations with a blank abbreviation, such as an unassigned primary, are left out.
        /// </summary>
        public BibleTranslation[] SearchableBibles => Translations.All.Where(t => !string.IsNullOrWhiteSpace(t.Abbreviation)).ToArray();

        public BibleTranslation SearchTargetBible
        {
            get => _searchTargetBible;
            // Moves the PropertyChanged handler from the old translation to the new one and drops
            // the old search engine. A new engine is built only when the new translation's bible
            // is loaded. The new abbreviation is persisted, or null when the target is cleared.
            set => SetValue(nameof(SearchTargetBible), ref _searchTargetBible, value, (o, n) =>
            {
                if(o != null)
                {
                    o.PropertyChanged -= SearchTargetBible_PropertyChanged;
                    _searchEngine = null;
                }

                if(n != null)
                {
                    n.PropertyChanged += SearchTargetBible_PropertyChanged;

                    var bible = LoadedBibles.GetLoadedBible(n.Abbreviation);
                    if (bible != null)
                    {
                        _searchEngine = new BibleSearchEngine(bible);
                    }
                }

                BibleSettings.Settings.SearchTargetBible = n?.Abbreviation;
            });
        }

        public string ReferenceText
        {
            get => _referenceText;
            set => SetValue(nameof(ReferenceText), ref _referenceText, value, (o, n) =>
            {
                BibleSettings.Settings.ReferenceText = n;
            });
        }

        /// <summary>
        /// AnySearchResults depends on this flag, so it is re-announced whenever the flag changes.
        /// </summary>
        public bool SearchInProgress { get => _searchInProgress; private set => SetValue(nameof(SearchInProgress), ref _searchInProgress, value, () => this.OnPropertyChanged(nameof(AnySearchResults))); }
        public ObservableCollection<SearchResult> SearchResults { get; } = new ObservableCollection<SearchResult>();

        /// <summary>
        /// True during a search even with no results yet, so the results area can show before the
        /// first result arrives.
        /// </summary>
        public bool AnySearchResults => SearchInProgress || SearchResults.Any();

        public ssAPIOutput OutputController { get; }
        public TransitionHandler TransitionHandler { get; }

        #region Presentation Properties

        public Library SelectedImportLibrary
        {
            get => _selectedImportLibrary;
            // Only a non-null library is persisted, so clearing the selection keeps the last saved
            // library name.
            set => SetValue(nameof(SelectedImportLibrary), ref _selectedImportLibrary, value, (o, n) =>
            {
                if (n != null)
                {
                    BibleSettings.Settings.SelectedImportLibraryName = n.Name;
                }
            });
        }

        /// <summary>
        /// One presentation reused for every regeneration. BibleDocumentCue wraps it for
        /// triggering, and saving works on clones of it.
        /// </summary>
        public BiblePresentation WorkingPresentation { get; } = new BiblePresentation(null);

        #endregion Presentation Properties

        #region Panel Properties

        public TransitionParameters SelectedTransition
        {
            get => _selectedTransition;
            // Moves the Duration watcher from the old parameters to the new ones, then pushes the
            // new value into the working presentation and into the manager's BibleTransition.
            set => SetValue(nameof(SelectedTransition), ref _selectedTransition, value, (o, n) =>
            {
                if (o != null)
                {
                    o.PropertyChanged -= OnSelectedTransitionPropertyChanged;
                }

                if (n != null)
                {
                    n.PropertyChanged += OnSelectedTransitionPropertyChanged;
                }

                WorkingPresentation.SelectedTransition = n;

                OnSetGlobalBibleForegroundTransitionCommand();
            });
        }

        public int PanelRowCapacity
        {
            get => _panelRowCapacity;
            // Persisted only; the slides are not regenerated for this value.
            set => SetValue(nameof(PanelRowCapacity), ref _panelRowCapacity, value, (o, n) =>
            {
                BibleSettings.Settings.PanelRowCapacity = n;
            });
        }

        public bool ShowVerseNumbers
        {
            get => _showVerseNumbers;
            // Persists the value and schedules a regeneration so the verse numbers appear or
            // disappear.
            set => SetValue(nameof(ShowVerseNumbers), ref _showVerseNumbers, value, (o, n) =>
            {
                BibleSettings.Settings.ShowVerseNumbers = n;

                UpdateContent();
            });
        }

        public bool BreakOnNewVerse
        {
            get => _breakOnNewVerse;
            // Any change to this option moves a NOREF reference type to OnFirstVerse. That
            // assignment schedules its own update, and the later UpdateContent only raises the
            // same flag again.
            set => SetValue(nameof(BreakOnNewVerse), ref _breakOnNewVerse, value, (o, n) =>
            {
                BibleSettings.Settings.BreakOnNewVerse = n;
                if(ReferenceType == ReferenceType.NOREF)
                {
                    ReferenceType = ReferenceType.OnFirstVerse;
                }

                UpdateContent();
            });
        }

        public bool DisplayTranslation
        {
            get => _displayTranslation;
            set => SetValue(nameof(DisplayTranslation), ref _displayTranslation, value, (o, n) =>
            {
                BibleSettings.Settings.DisplayTranslation = n;

                UpdateContent();
            });
        }

        public bool PreserveFontColor
        {
            get => _preserveFontColor;
            set => SetValue(nameof(PreserveFontColor), ref _preserveFontColor, value, (o, n) =>
            {
                BibleSettings.Settings.PreserveFontColor = n;

                UpdateContent();
            });
        }

        public ReferenceType ReferenceType
        {
            get => _referenceType;
            // Persists the type and schedules a regeneration. BreakOnNewVerse and the constructor
            // can also set it.
            set => SetValue(nameof(ReferenceType), ref _referenceType, value, (o, n) =>
            {
                BibleSettings.Settings.ReferenceType = n;
                UpdateContent();
            });
        }

        public IPanelViewSettings BiblePresentationViewSettings
        {
            get => _viewSettings;
            set => SetValue(nameof(BiblePresentationViewSettings), ref _viewSettings, value);
        }
        #endregion Panel Properties

        #region Preview Properties

        /// <summary>
        /// Moves the VisualInvalidated hook to the new template so edits to it regenerate the
        /// slides. Remapping happens only when an existing template is replaced; a null template is
        /// neither persisted nor made active.
        /// </summary>
        TemplateSlide SelectedTemplate
        {
            get => _selectedTemplate;
            set => SetValue(nameof(SelectedTemplate), ref _selectedTemplate, value, (o, n) =>
            {
                if(o != null)
                {
                    o.Slide.VisualInvalidated -= UpdateContent;
                }

                if(n != null)
                {
                    n.Slide.VisualInvalidated += UpdateContent;

                    if (o != null)
                    {
                        RemapTranslations();
                    }

                    BibleSettings.Settings.SelectedTemplateID = n.Slide.ID;
                    WorkingPresentation.ActiveTemplate = n;
                    UpdateContent();
                }
            });
        }
        #endregion Preview Properties

        #region Static Selection Properties

        /// <summary>
        /// Exposes the working presentation's cue as the panel's only item.
        /// </summary>
        public INotifyEnumerableChanged<ProPresenterCue> Items => new StaticCollectionAdapter<ProPresenterCue>(new ProPresenterCue[] { BibleDocumentCue });
        public DocumentCue BibleDocumentCue { get; }
        public bool ScrollToSlide { get => _scrollToSlide; private set => SetValue(nameof(ScrollToSlide), ref _scrollToSlide, value); }

        public ArrangedCue ActiveSlide => _manager.ActiveSlide;

        public ActiveCueCollection ActiveSlides => _manager.ActiveSlides;

        public bool IsGeneratingSlides
        {
            get => _isGeneratingSlides;
            private set => SetValue(nameof(IsGeneratingSlides), ref _isGeneratingSlides, value);
        }

        public bool IsSlidesCancelled
        {
            get => _isSlidesCancelled;
            private set => SetValue(nameof(IsSlidesCancelled), ref _isSlidesCancelled, value);
        }

        public double SlidesProgress
        {
            get => _slidesProgress;
            private set => SetValue(nameof(SlidesProgress), ref _slidesProgress, value);
        }

        /// <summary>
        /// Cancellation is cooperative: it only sets the flag, which UpdateSlides polls through the
        /// callback passed to it. ShowProgress clears the flag at the start of the next generation.
        /// </summary>
        public ICommand CancelGenerateSlidesCommand => new RelayCommand(() => IsSlidesCancelled = true);



        /// <summary>
        /// All available playlists.
        /// </summary>
        public IEnumerable<IPlaylist<ProPresenterCue>> Playlists => DataVault.LibraryPlaylistCollection.ToArray();

        public ICommand<TemplateSlide> SelectTemplateCommand => new RelayCommand<TemplateSlide>(OnSelectTemplateCommand);

        /// <summary>
        /// Saving needs at least one generated group and a target library.
        /// </summary>
        public ICommand SaveAsDocumentCommand => new RelayCommand(OnSaveDocumentCommand, () => WorkingPresentation.ArrangementGroups.Any() && SelectedImportLibrary != null);

        /// <summary>
        /// Copying needs a document open as the active playlist item and at least one generated
        /// group.
        /// </summary>
        public ICommand CopyToCurrentDocumentCommand => new RelayCommand(OnCopyToCurrentDocumentCommand, () => ActivePresentation != null && WorkingPresentation.ArrangementGroups.Any());

        /// <summary>
        /// Only GeneralPlaylist targets are accepted, because the handler casts to that type to add
        /// the item.
        /// </summary>
        public ICommand<Playlist<ProPresenterCue>> SaveToSelectedPlaylistCommand => new RelayCommand<Playlist<ProPresenterCue>>(OnSaveToSelectedPlaylistCommand, p => WorkingPresentation.ArrangementGroups.Any() && SelectedImportLibrary != null && p is GeneralPlaylist);

        /// <summary>
        /// Navigation widens the current range, so both ends must already be parsed and valid.
        /// </summary>
        public ICommand GoToNextVerseCommand => new RelayCommand(OnGoToNextVerseCommand, () => _startReference.IsValid && _endReference.IsValid);

        public ICommand GoToPreviousVerseCommand => new RelayCommand(OnGoToPreviousVerseCommand, () => _startReference.IsValid && _endReference.IsValid);

        public ICommand CopyCommand => new RelayCommand(OnCopyCommand, () => SelectedItems.Any());

        public ICommand<string> SearchKeywordCommand => new RelayCommand<string>(OnSearchKeywordCommand, s => SearchTargetBible != null && _searchEngine != null);

        /// <summary>
        /// Book, chapter and verse selection always resolve against the primary translation's
        /// loaded bible.
        /// </summary>
        public ICommand<SelectBibleReferenceCommandParameter> SelectBookCommand => new RelayCommand<SelectBibleReferenceCommandParameter>(p => OnSelectBookCommand(LoadedBibles.GetLoadedBible(Translations.PrimaryTranslation.Abbreviation), p.Book));

        public ICommand<SelectBibleReferenceCommandParameter> SelectChapterCommand => new RelayCommand<SelectBibleReferenceCommandParameter>(p => OnSelectChapterCommand(LoadedBibles.GetLoadedBible(Translations.PrimaryTranslation.Abbreviation), p.Book, p.Chapter));

        public ICommand<SelectBibleReferenceCommandParameter> SelectVerseCommand => new RelayCommand<SelectBibleReferenceCommandParameter>(p => OnSelectVerseCommand(LoadedBibles.GetLoadedBible(Translations.PrimaryTranslation.Abbreviation), p.Book, p.Chapter, p.Verse));

        public ICommand<SearchResult> SelectSearchChapterCommand => new RelayCommand<SearchResult>(OnSelectSearchChapterCommand);

        public ICommand<SearchResult> SelectSearchVerseCommand => new RelayCommand<SearchResult>(OnSelectSearchVerseCommand);

        public ICommand AddBibleTranslationCommand => new RelayCommand(OnAddBibleTranslationCommand);

        public ICommand<BibleTranslation> RemoveBibleTranslationCommand => new RelayCommand<BibleTranslation>(OnRemoveBibleTranslationCommand);

        public ICommand<string> UpdateReferenceTextCommand => new RelayCommand<string>(OnUpdateReferenceTextCommand);

        public ICommand<BibleTranslation> SetTargetSearchBibleCommand => new RelayCommand<BibleTranslation>(OnSetTargetSearchBibleCommand);

        public ICommand<ArrangedCue> TriggerSlideCommand => new RelayCommand<ArrangedCue>(OnTriggerSlideCommand);
        /// <summary>
        /// Both proximal commands need at least one arranged slide, because the handler falls back
        /// to the first cue.
        /// </summary>
        public ICommand TriggerPreviousSlideCommand => new RelayCommand(() => OnTriggerProximalSlideCommand(false), () => WorkingPresentation.DefaultArrangement.ArrangedCues.Any());
        public ICommand TriggerNextSlideCommand => new RelayCommand(() => OnTriggerProximalSlideCommand(true), () => WorkingPresentation.DefaultArrangement.ArrangedCues.Any());

        #endregion Static Selection Properties
        #region Import Library Properties

        public ICommand<Library> SelectLibraryCommand => new RelayCommand<Library>(t => SelectedImportLibrary = t);

        #endregion Import Library Properties

        #region Installable Bible Properties

		public ICommand<AvailablePurchasedBible> InstallPurchasedBibleCommand => _installPurchasedBibleCommand;
        public ICommand<AvailablePurchasedBible> UninstallPurchasedBibleCommand => _uninstallPurchasedBibleCommand;

        public ICommand<AvailableFreeBible> InstallFreeBibleCommand => _installFreeBibleCommand;
        public ICommand<AvailableFreeBible> UninstallFreeBibleCommand => _uninstallFreeBibleCommand;

        public event Action ShowPurchaseBibles;
        public event Action ShowPurchasePro;

        public ICommand ShowPurchaseProCommand => new RelayCommand(OnShowPurchaseProCommand);
        public ICommand ShowPurchaseBiblesCommand => new RelayCommand(OnShowPurchaseBiblesCommand);
        public ICommand RefreshFreeBiblesCommand => new RelayCommand(OnRefreshFreeBiblesCommand, () => !RegistrationActionInProgress);
        /// <summary>
        /// Refreshing purchased bibles also requires a registered client.
        /// </summary>
        public ICommand RefreshPurchasedBiblesCommand => new RelayCommand(OnRefreshPurchasedBiblesCommand, () => !RegistrationActionInProgress && _registrationClient.IsRegistered);
       #endregion Installable Bible Properties

        #region Template Element Linking

        /// <summary>
        /// Verse and reference element selection share one guard, which refuses an element that any
        /// translation already uses.
        /// </summary>
        public ICommand<(SlideElementBase element, BibleTranslation translation)> SelectVerseElementCommand => new RelayCommand<(SlideElementBase element, BibleTranslation translation)>(OnSelectVerseTemplateElement, CanSelectTemplateElement);

        public ICommand<(SlideElementBase element, BibleTranslation translation)> SelectReferenceElementCommand => new RelayCommand<(SlideElementBase element, BibleTranslation translation)>(OnSelectReferenceTemplateElement, CanSelectTemplateElement);

        public ICommand<BibleTranslation> SelectIncludeReferenceWithVerseCommand => new RelayCommand<BibleTranslation>(OnSelectIncludeReferenceWithVerse);

        #endregion Template Element Linking

        /// <summary>
        /// Command to initiate refreshing of the in-app purchases available for bibles.
        /// </summary>
        public System.Windows.Input.ICommand RefreshBiblesCommand => new RelayCommand(OnRefreshBiblesCommand);

        /// <summary>
        /// The presentation behind the active playlist item when that item is a document cue;
        /// otherwise null.
        /// </summary>
        PresentationBase ActivePresentation => (_manager.ActivePlaylistItem as IDocumentCue)?.DocumentAction?.Presentation;

        #endregion Properties

        public BibleVM(CoreManager manager, ssAPIOutput outputController, RegistrationClient registrationClient, BibleProvider bibleProvider)
        {
            // Undo recording is off for the whole constructor, so the template, transition and
            // size changes made during setup do not become undo steps.
            WorkingPresentation.UndoStack.StartIgnoring();

            _manager = manager;
            // The trigger service gets the manager and the LocalAdmin source; the trigger commands
            // use it.
            _service = new TriggerService(manager, ProPresenter.Controller.TriggerSource.LocalAdmin);
            _bibleProvider = bibleProvider;
            OutputController = outputController;
            // Wraps the working presentation in a cue so it can be triggered like any other
            // document.
            BibleDocumentCue = new DocumentCue(WorkingPresentation, false, true);

            // Built from the stored global Bible transition settings; the advanced transition is
            // optional and passes null when none is stored.
            var transitionProvider = new GlobalTransitionProvider(
                DataVault.Transitions,
                App.Settings.GlobalBibleTransitionType,
                App.Settings.GlobalBibleAutoTransitionDuration,
                App.Settings.GlobalBibleAdvancedTransition?.ToTransition()
            );

            // Writes each stored transition value back to App.Settings as the provider changes it.
            transitionProvider.PropertyChanged += (s, e) =>
            {
                switch(e.PropertyName)
                {
                    case nameof(GlobalTransitionProvider.StoredAutoParameters):
                        App.Settings.GlobalBibleAutoTransitionDuration = transitionProvider.StoredAutoParameters.Duration;
                        break;
                    case nameof(GlobalTransitionProvider.StoredAdvancedParameters):
                        App.Settings.GlobalBibleAdvancedTransition = transitionProvider.StoredAdvancedParameters?.Serialize();
                        break;
                    case nameof(GlobalTransitionProvider.ActiveStoreType):
                        App.Settings.GlobalBibleTransitionType = transitionProvider.ActiveStoreType.GetValueOrDefault();
                        break;
                }
            };

            // The provider picks the starting transition, and the handler activates it. The
            // TransitionFinalized event then feeds every later choice back through
            // SelectedTransition, which updates the working presentation and the manager.
            SelectedTransition = transitionProvider.GetTransition(DataVault.Transitions);
            TransitionHandler = new TransitionHandler(DataVault.Transitions, transitionProvider);
            TransitionHandler.ActivateTransition(SelectedTransition);

            TransitionHandler.TransitionFinalized += TransitionUpdated;

            // Assigned before the install commands are created, because their CanExecute checks
            // read RegistrationActionInProgress.
            _registrationClient = registrationClient;
            LoadedBibles.CollectionChanged += LoadedBibles_CollectionChanged;

            _installPurchasedBibleCommand = new RelayCommand<AvailablePurchasedBible>(OnInstallPurchasedBible, CanInstallPurchasedBible);
            _uninstallPurchasedBibleCommand = new RelayCommand<AvailablePurchasedBible>(OnUninstallPurchasedBible, CanUninstallPurchasedBible);
            _installFreeBibleCommand = new RelayCommand<AvailableFreeBible>(OnInstallFreeBible, CanInstallFreeBible);
            _uninstallFreeBibleCommand = new RelayCommand<AvailableFreeBible>(OnUninstallFreeBible);
            // Starting or failing an install changes what IsInstalling reports, so every install
            // and uninstall command re-evaluates.
            _bibleProvider.InstalledBibles.BibleInstallStarted += b =>
            {
                NotifyPurchasedBibleCommandCanExecuteChanged();
                NotifyFreeBibleCommandCanExecuteChanged();
            };
            _bibleProvider.InstalledBibles.BibleInstallFailed += b =>
            {
                NotifyPurchasedBibleCommandCanExecuteChanged();
                NotifyFreeBibleCommandCanExecuteChanged();
            };

            // The debounced update runs only when a request is pending and no generation is in
            // flight. The first one passes true so it bypasses the undo stack.
            _timer.Tick += (s, e) =>
            {
                if (_contentNeedsUpdate && !_updateInProgress)
                {
                    _contentNeedsUpdate = false;

                    UpdatePresentationContent(ActiveBible, _firstContentUpdate);
                    _firstContentUpdate = false;
                }
            };

            // Restores the saved import library by name, falling back to the first library; the
            // result is null when there are none.
            SelectedImportLibrary = DataVault.LibraryCollection.FirstOrDefault(l => l.Name == BibleSettings.Settings.SelectedImportLibraryName) ?? DataVault.LibraryCollection.FirstOrDefault();

            // Restores the saved template by its slide ID.
            SelectedTemplate = DataVault.Themes.FindTemplate(BibleSettings.Settings.SelectedTemplateID, string.Empty);

            if (SelectedTemplate == null)
            {
                // Falls back to the first template of the default Bible theme when the saved ID is
                // not found.
                SelectedTemplate = DataVault.Themes.DefaultBibleTheme[0];
                // We need to remap after the fact here because it was not done in the conditional before
                // since the template was assigned before the collection changed event was hooked.
                RemapTranslations();
            }

            // Subscribed only after the template is chosen, so the setup above does not trigger
            // the translation handlers.
            Translations.TranslationPropertyChanged += Translation_PropertyChanged;
            Translations.CollectionChanged += Translations_CollectionChanged;

            _bibleProvider.AvailableBibles.CollectionChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(AvailableFreeBibles));
                OnPropertyChanged(nameof(AvailablePurchasedBibles));
            };

            // The saved reference text is restored and scheduled only when at least one bible is
            // already loaded.
            if (LoadedBibles.Any())
            {
                LoadSelectedBible();
            }

            // Restores the search target by a case-insensitive abbreviation match among the
            // searchable translations.
            SearchTargetBible = SearchableBibles.FirstOrDefault(b => b.Abbreviation.Equals(BibleSettings.Settings.SearchTargetBible, StringComparison.OrdinalIgnoreCase));
            // Hooked after the template, translations and search target are set; the linked
            // handlers then react only to later changes.
            HookupLinkedProperties();
            HookupScreenSizeChanges();

            DataVault.LibraryPlaylistCollection.CollectionModified += p => OnPropertyChanged(nameof(Playlists));

            WorkingPresentation.UndoStack.StopIgnoring();
        }

        #region Template Element Linking Commands

        /// <summary>
        /// Null is always allowed so an element can be cleared. Any other element is refused while
        /// a translation uses it as a verse or reference element, so one element never serves two
        /// roles.
        /// </summary>
        bool CanSelectTemplateElement((SlideElementBase element, BibleTranslation bibleTranslation) data) => data.element == null || !Translations.All.Any(b => b.VerseElement == data.element || b.ReferenceElement == data.element);

        void OnSelectVerseTemplateElement((SlideElementBase element, BibleTranslation bibleTranslation) p) => p.bibleTranslation.VerseElement = p.element;

        void OnSelectReferenceTemplateElement((SlideElementBase element, BibleTranslation bibleTranslation) p)
        {
            // A separate reference element and IncludeReferenceWithVerse are kept exclusive:
            // choosing an element turns the flag off.
            p.bibleTranslation.ReferenceElement = p.element;
            p.bibleTranslation.IncludeReferenceWithVerse = false;
        }

        void OnSelectIncludeReferenceWithVerse(BibleTranslation translation)
        {
            // Choosing include-with-verse clears the separate reference element, the reverse of
            // the handler above.
            translation.ReferenceElement = null;
            translation.IncludeReferenceWithVerse = true;
        }

        void OnSelectedTransitionPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Duration is persisted from here; other parameter changes come back through
            // TransitionFinalized.
            if (e.PropertyName == nameof(TransitionParameters.Duration))
            {
                App.Settings.GlobalBibleAutoTransitionDuration = SelectedTransition.Duration;
            }
        }

        void TransitionUpdated(TransitionParameters newTransition)
        {
            // Routes the finalized transition through the setter so the event hooks, the working
            // presentation and the manager all follow it.
            SelectedTransition = newTransition;
        }

        #endregion Template Element Linking Commands

        #region Setup Methods

        /// <summary>
        /// LinkProperties and LinkAction map property names raised by the objects wired to
        /// RaiseLinkedValues at the end of this method (the manager, the registration client and
        /// the primary translation) onto this view model's properties or actions.
        /// </summary>
        void HookupLinkedProperties()
        {
            // Add a couple of special links.
            LinkAction(nameof(ActiveSlide), () => { // If ActiveSlide changes, then notify that they will need to handle changes for ActiveSlides.
                // Re-announces ActiveSlide and turns scrolling off once a slide is active.
                OnPropertyChanged(nameof(ActiveSlide));

                if (ActiveSlide == null) { return; }

                ScrollToSlide = false;
            });

            LinkProperties("IsRegistered", nameof(IsRegistered));
            LinkProperties("ActionInProgress", nameof(RegistrationActionInProgress));
            LinkProperties(nameof(BibleTranslation.Abbreviation), nameof(SearchableBibles));
            LinkProperties(nameof(BibleTranslation.Abbreviation), nameof(ActiveBible));

            // When the primary's abbreviation or elements change, the primary is persisted. The
            // search target moves to the primary when no target is set, or when the target is
            // outside Translations and its abbreviation differs from the primary's.
            LinkAction(new[] { nameof(BibleTranslation.Abbreviation), nameof(BibleTranslation.VerseElement), nameof(BibleTranslation.ReferenceElement) }, () =>
            {
                BibleSettings.Settings.PrimaryTranslation = Translations.PrimaryTranslation;
                if (SearchTargetBible == null || !Translations.Contains(SearchTargetBible) && Translations.PrimaryTranslation.Abbreviation != SearchTargetBible.Abbreviation)
                {
                    SearchTargetBible = Translations.PrimaryTranslation;
                }
            });

            // A change in registration activity re-evaluates both sets of install commands.
            LinkAction(nameof(_registrationClient.ActionInProgress), NotifyPurchasedBibleCommandCanExecuteChanged);
            LinkAction(nameof(_registrationClient.ActionInProgress), NotifyFreeBibleCommandCanExecuteChanged);

            _manager.PropertyChanged += RaiseLinkedValues;
            _registrationClient.PropertyChanged += RaiseLinkedValues;
            // Only the PrimaryTranslation instance present at this moment is subscribed.
            Translations.PrimaryTranslation.PropertyChanged += RaiseLinkedValues;
        }

        void HookupScreenSizeChanges()
        {
            // The slide size follows the first audience screen arrangement when arrangements are
            // added, removed or modified, and it is applied once right away.
            OutputVault.AudienceScreenArrangementCollection.CollectionChanged += (s, e) =>
            {
                TransferSlideSize();
            };

            OutputVault.AudienceScreenArrangementCollection.CollectionModified += s => TransferSlideSize();

            TransferSlideSize();
        }

        /// <summary>
        /// Resize the working presentation to the first audience screen arrangement.
        /// </summary>
        void TransferSlideSize()
        {
            // Without any audience screen arrangement the presentation keeps its current size.
            var screen = OutputVault.AudienceScreenArrangementCollection.FirstOrDefault();
            if (screen != null)
            {
                WorkingPresentation.ChangeSize(screen.TotalSize);
            }
        }

        /// <summary>
        /// Handle when the list of loaded bibles changes to update the load status
        /// of installed bibles.
        /// </summary>
        void LoadedBibles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // when no translations exist, set the first newly loaded bible to
            // the primary translation if one has not been selected
            if (Translations.PrimaryTranslation.Abbreviation == null)
            {
                // When no primary is set, the first newly loaded bible becomes the primary.
                Translations.PrimaryTranslation.Abbreviation = e.NewItems?.Cast<BibleBase>().FirstOrDefault().TrackingAbbreviation;
            }
            if (e.OldItems != null)
            {
                // Each removed bible's translation is replaced by the first loaded bible with a
                // different tracking abbreviation, or by null when there is none.
                e.OldItems.Cast<BibleBase>().ForEach(bible =>
                {
                    Translations.RemoveBibleTranslation(bible.TrackingAbbreviation, 
                        // We want to find the first bible that has a different tracking abbreviation.
                        LoadedBibles.FirstOrDefault(b => !b.TrackingAbbreviation.Equals(bible.TrackingAbbreviation))?.TrackingAbbreviation);
                    
                    // If there are no other bibles to set this to.
                    if(!Translations.Any() && string.IsNullOrWhiteSpace(Translations.PrimaryTranslation.Abbreviation))
                    {
                        // With no translations left and no primary abbreviation, the reference and
                        // the slides are cleared.
                        ClearBibleReferences();
                    }
                });
            }

            // The loaded set changed, so the bindings that depend on it are re-announced.
            OnPropertyChanged(nameof(AnyBibleLoaded));
            OnPropertyChanged(nameof(ActiveBible));
        }

        /// <summary>
        /// Update the content when bible settings or the primary translation change for a bible selected for this pane
        /// </summary>
        void Translation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignores changes made by RemapTranslations.
            if (_ignoreTranslationChanges) return;

            if (sender == Translations.PrimaryTranslation)
            {
                // A new primary abbreviation means a different bible. The range is reparsed, and
                // the reference text is rebuilt in that bible's naming while the range is valid.
                if (e.PropertyName == nameof(BibleTranslation.Abbreviation))
                {
                    _referenceNeedsUpdate = true;
                    if (_startReference.IsValid && _endReference.IsValid)
                    {
                        ReferenceText = BibleHelper.GetReferenceText(ActiveBible, _startReference, _endReference);
                    }
                }
                else
                {
                    // Other changes to the primary, such as element mapping, keep the parsed range
                    // and only regenerate. Changes to secondary translations leave the flag
                    // unchanged.
                    _referenceNeedsUpdate = false;
                }
            }

            // Update content live
            UpdateContent();

            OnPropertyChanged(nameof(SearchableBibles));
            OnPropertyChanged(nameof(ActiveBible));
        }


        void Translations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_ignoreTranslationChanges) return;
            // A regeneration is needed only when a removed translation was mapped to a template
            // element; unmapped translations never appear on the slides.
            if(e.OldItems?.Cast<BibleTranslation>().Any(b => b.VerseElement != null || b.ReferenceElement != null) == true)
            {
                UpdateContent();
            }
            // When the search target is no longer searchable, it falls back to the primary.
            if (!SearchableBibles.Contains(SearchTargetBible))
            {
                SearchTargetBible = Translations.PrimaryTranslation;
            }

            OnPropertyChanged(nameof(SearchableBibles));
            OnPropertyChanged(nameof(ActiveBible));
        }

        #endregion Setup Methods
        #region Command Handling Methods

        /// <summary>
        /// Updates binding of selected template to given template
        /// </summary>
        /// <param name="template">TemplateSlide to use for bible content slides</param>
        void OnSelectTemplateCommand(TemplateSlide template) => SelectedTemplate = template;

		/// <summary>
		/// Remap Bible Translation verse/reference elements to the current template.
		/// </summary>
        void RemapTranslations()
        {
            // Without a template there is nothing to map to.
            if (SelectedTemplate == null)
            {
                return;
            }

            _ignoreTranslationChanges = true;

            // Both element roles of every translation are resolved against the same element list,
            // taken from the new template's slide.
            IEnumerable<ClosedBezierPath> customElements = Translations.GetAvailableElements(SelectedTemplate.Slide);

            foreach(var translation in Translations.All)
            {
                //When remapping, we do not need to wipe if the template doesn't include a found element, because we're switching templates.
                translation.VerseElement = BibleTemplateHelper.FindElement(customElements, translation.VerseElement, false, true, false);
                translation.ReferenceElement = BibleTemplateHelper.FindElement(customElements, translation.ReferenceElement, false, false, true);
            }

            // Translation handlers are active again; the caller schedules the regeneration.
            _ignoreTranslationChanges = false;
        }

        void OnSelectBookCommand(BibleBase bible, Book book)
        {
            // A whole book runs from verse 1 of the first chapter to the last verse of the last
            // chapter; for a three-chapter book whose chapter 3 has 20 verses, that is 1:1 through
            // 3:20.
            var lastChapter = book.GetChapter(book.LastChapterNumber);
            UpdateReferenceText(bible, book, book.FirstChapterNumber, book.LastChapterNumber, 1, lastChapter.LastVerseNumber);
        }

        void OnSelectChapterCommand(BibleBase bible, Book book, Chapter chapter)
        {
            // A chapter spans its own first to last verse.
            UpdateReferenceText(bible, book, chapter.Number, chapter.Number, chapter.FirstVerseNumber, chapter.LastVerseNumber);
        }

        void OnSelectVerseCommand(BibleBase bible, Book book, Chapter chapter, Verse verse)
        {
            // A verse entry can cover a range, so both of its numbers are used.
            UpdateReferenceText(bible, book, chapter.Number, chapter.Number, verse.StartNumber, verse.EndNumber);
        }

        void UpdateReferenceText(BibleBase bible, Book book, int startChapter, int endChapter, int startVerse, int endVerse)
        {
            // Both ends share the book; only the chapter and verse differ.
            _startReference = new BibleReference(book.Index, book.Key, book.Name, startChapter, startVerse);
            _endReference = new BibleReference(book.Index, book.Key, book.Name, endChapter, endVerse);

            // The text is rebuilt from the new range, and the reparse flag makes the next tick
            // parse it back into normalized references.
            UpdateReferenceText(bible);
            UpdateContent();
        }

        void UpdateReferenceText(BibleBase bible)
        {
            // The flag is set before the text changes, so the pending update reparses the freshly
            // built text.
            _referenceNeedsUpdate = true;
            ReferenceText = BibleHelper.GetReferenceText(bible, _startReference, _endReference);
        }

        void OnSelectSearchChapterCommand(SearchResult result)
        {
            // Search results resolve against the search target's bible, which may differ from the
            // primary.
            OnSelectChapterCommand(LoadedBibles.GetLoadedBible(SearchTargetBible?.Abbreviation), result.Verse.Key.Book, result.Verse.Key.Chapter);
        }

        void OnSelectSearchVerseCommand(SearchResult result)
        {
            OnSelectVerseCommand(LoadedBibles.GetLoadedBible(SearchTargetBible?.Abbreviation), result.Verse.Key.Book, result.Verse.Key.Chapter, result.Verse.Key.Verse);
        }

        void OnAddBibleTranslationCommand()
        {
            //find the first bible that is loaded that is not already loaded as a translation or as the primary Bible
            BibleBase bible = LoadedBibles.OrderBy(b => b.Name).FirstOrDefault(b => !Translations.Any(t => LoadedBibles.GetLoadedBible(t.Abbreviation) == b)
                                                                              && b != ActiveBible);

            if(bible == null)
            {
                // Every loaded bible is already in use, so only an informational alert is shown.
                MessageDialogService.ShowDialog<DefaultButtons>(
                    LocalizedStrings.Get("BIBLE_ADD_TRANSLATION_ALL_BIBLES_USED_ALERT_message"), 
                    LocalizedStrings.Get("BIBLE_ADD_TRANSLATION_ALL_BIBLES_USED_ALERT_info"),
                    DefaultButtons.OK, DefaultButtons.OK);
                return;
            }

            // Secondary translations are added only while BreakOnNewVerse is on.
            if (BreakOnNewVerse)
            {
                Translations.AddBibleTranslation(bible);
            }
            else if (!BibleSettings.Settings.DoNotShowAgainBreakOnVerse)
            {
                // When it is off, the user is shown an alert first, unless they chose not to see
                // it again; BreakOnNewVerse is switched on only if the result is OK.
                var result =
                    MessageDialogService.ShowDialog<DefaultButtons>(
                        LocalizedStrings.Get("BIBLE_SETTINGS_FORCE_BREAK_ON_NEW_VERSE_ALERT_message"),
                        LocalizedStrings.Get("BIBLE_SETTINGS_FORCE_BREAK_ON_NEW_VERSE_ALERT_info"),
                        DefaultButtons.OK, DefaultButtons.OK);

                if (result == DefaultButtons.OK)
                {
                    BreakOnNewVerse = true;

                    //now add translation
                    Translations.AddBibleTranslation(bible);
                }
            }
            else
            {
                // With the alert suppressed, the option is forced on silently before the
                // translation is added.
                BreakOnNewVerse = true;

                //now add translation
                Translations.AddBibleTranslation(bible);
            }
        }

        /// <summary>
		/// Remove the selected bible translation.
		/// </summary>
        void OnRemoveBibleTranslationCommand(BibleTranslation bibleTranslation)
        {
            // The search target moves to the primary before its translation disappears.
            if (bibleTranslation == SearchTargetBible) SearchTargetBible = Translations.PrimaryTranslation;
            Translations.RemoveBibleTranslation(bibleTranslation);
        }

        void LoadSelectedBible()
        {
            // Restores the saved reference; the reparse flag is still set from its initial value
            // or an earlier change, so the next tick parses it.
            ReferenceText = BibleSettings.Settings.ReferenceText;
            UpdateContent();
        }

        /// <summary>
		/// Returns a copy of the working presentation, without its transition and named after the reference,
        /// to be used when saving to a library or playlist.
		/// </summary>
        PresentationBase PrepareNewBiblePresentation()
        {
            // Works on a clone, so saving never changes the working presentation; the transition
            // is removed from the copy.
            var bible = WorkingPresentation.Clone();

            bible.SelectedTransition = null;
            SetNewBiblePresentationName(bible);

            return bible;
        }

        /// <summary>
        /// The process of naming new bible documents
        /// </summary>
        /// <param name="bible">Bible document to be renamed</param>
        private void SetNewBiblePresentationName(PresentationBase bible)
        {
            // The secondary translations named in the title: searchable ones other than the
            // primary that are mapped to a verse or reference element.
            var translations = SearchableBibles
                .Except(Translations.PrimaryTranslation)
                .Where(b => b.VerseElement != null || b.ReferenceElement != null)
                .ToArray();

            // only translations with a template mapping should be added to the name.
            string getDisplayAbbreviation(BibleTranslation translation) => LoadedBibles.First(b => b.TrackingAbbreviation == translation.Abbreviation).DisplayAbbreviation;

            // Colons become underscores. For "Book 3:16" with primary AAA and one mapped secondary
            // BBB the name is "Book 3_16 (AAA, BBB)", and without secondaries it is "Book 3_16
            // (AAA)"; the result is then passed through SanitizeFilename with "_".
            var reference = ReferenceText.Replace(":", "_");
            if (translations.Any())
            {
                reference = $"{reference} ({getDisplayAbbreviation(Translations.PrimaryTranslation)}, {string.Join(", ", translations.Select(getDisplayAbbreviation))})";
            }
            else
            {
                reference = $"{reference} ({getDisplayAbbreviation(Translations.PrimaryTranslation)})";
            }

            reference = Pro.Common.FileSystem.FileHelper.SanitizeFilename(reference, "_");

            bible.Name = reference;
        }

        void OnSaveDocumentCommand()
        {
            var bible = PrepareNewBiblePresentation();
            // The new document goes into the selected import library.
            _ = SelectedImportLibrary.Add(bible);
        }

        /// <summary>
		/// Copies the current presentation to the current playlist / workspace when one is loaded
		/// </summary>
        void OnCopyToCurrentDocumentCommand()
        {
            var bible = WorkingPresentation;
            var pres = ActivePresentation;

            //Add a group to the active document with the reference as the name of the group
            pres.ArrangementGroups.AddArrangementGroup(new GroupLabel(ReferenceText)).Cues.AddCues(bible.ArrangementGroups.SelectMany(g => g.Cues).CloneItems());
        }

        void OnSaveToSelectedPlaylistCommand(Playlist<ProPresenterCue> playlist)
        {
            var bible = PrepareNewBiblePresentation();
            (playlist as GeneralPlaylist).AddPresentationItem(SelectedImportLibrary.Add(bible));
        }

        void OnGoToNextVerseCommand()
        {
            // Calculate the next reference.
            var nextRef = BibleHelper.NavigateBibleVerse(ActiveBible, _endReference, true);

            // Stop when there is no valid reference to move to.
            if (!nextRef.IsValid) return;

            _endReference = nextRef;

            // Rebuilds the text and marks it for reparsing before the regeneration is scheduled.
            UpdateReferenceText(ActiveBible);
            UpdateContent();
        }

        void OnGoToPreviousVerseCommand()
        {
            // Calculate the previous reference.
            var nextRef = BibleHelper.NavigateBibleVerse(ActiveBible, _startReference, false);

            // Stop when there is no valid reference to move to.
            if (!nextRef.IsValid) return;

            _startReference = nextRef;

            UpdateReferenceText(ActiveBible);
            UpdateContent();
        }

		void OnInstallPurchasedBible(AvailablePurchasedBible bible)
		{
            // if already registered, this ensures the license file is updated
            // if is not registered, this will activate the bible when they register
            _registrationClient.TryActivateBible(bible.ID, (result, link) =>
            {
                // if activation is successful and a download link exists
                if (result == RegistrationResult.Unregistered && !string.IsNullOrEmpty(link))
                {
                    // Looks the bible up again in the available list; the install callback
                    // re-evaluates the purchased commands.
                    var available = _bibleProvider.AvailableBibles.GetAvailableBible(bible.TrackingAbbreviation, true);
                    if (available != null)
                    {
                        _bibleProvider.InstalledBibles.InstallBible(available, link, b => NotifyPurchasedBibleCommandCanExecuteChanged());
                    }
                }
            });
		}

		bool CanInstallPurchasedBible(AvailablePurchasedBible bible)
		{
			// Install is allowed for an available bible when no registration action is running and
			// no install of that bible is already in progress.
			return _bibleProvider.AvailableBibles.IsBibleAvailable(bible.TrackingAbbreviation) &&
				!RegistrationActionInProgress &&
				!_bibleProvider.InstalledBibles.IsInstalling(bible);
		}

		void OnUninstallPurchasedBible(AvailablePurchasedBible bible)
		{
			// The local files are removed only when the deactivation callback reports
			// RegistrationResult.Unregistered.
			_registrationClient.TryDeactivateBible(bible.ID, r =>
			{
				if (r == RegistrationResult.Unregistered)
				{
					_bibleProvider.InstalledBibles.UninstallBible(bible);
                    NotifyPurchasedBibleCommandCanExecuteChanged();
                }
			});
		}

		bool CanUninstallPurchasedBible(AvailablePurchasedBible bible)
		{
			// Uninstall is allowed only for an active bible when no registration action is running
			// and no install of it is in progress.
			return bible.IsActive &&
				!RegistrationActionInProgress &&
				!_bibleProvider.InstalledBibles.IsInstalling(bible);
		}

        void NotifyPurchasedBibleCommandCanExecuteChanged()
        {
            _installPurchasedBibleCommand.NotifyCanExecuteChanged();
            _uninstallPurchasedBibleCommand.NotifyCanExecuteChanged();
        }

        void OnInstallFreeBible(AvailableFreeBible bible)
        {
            // CanExecute is re-evaluated right away, so the buttons reflect the started install,
            // and again when the install callback fires.
            _bibleProvider.InstalledBibles.InstallBible(bible, b => NotifyFreeBibleCommandCanExecuteChanged());
            NotifyFreeBibleCommandCanExecuteChanged();
        }

        bool CanInstallFreeBible(AvailableFreeBible bible)
        {
            // Both the bible's own IsInstalled flag and the installed-bibles record are checked.
            return !bible.IsInstalled &&
                !RegistrationActionInProgress &&
                !_bibleProvider.InstalledBibles.IsInstalling(bible) &&
                !_bibleProvider.InstalledBibles.IsInstalled(bible);
        }

        void OnUninstallFreeBible(AvailableFreeBible bible)
        {
            _bibleProvider.InstalledBibles.UninstallBible(bible);
        }

        void NotifyFreeBibleCommandCanExecuteChanged()
        {
            _installFreeBibleCommand.NotifyCanExecuteChanged();
            _uninstallFreeBibleCommand.NotifyCanExecuteChanged();
        }

        void OnCopyCommand()
        {
            var cues = SelectedItems.Select(s => s.Source);

            // Copies the slide data of the source cues behind the selected arranged items.
            ClipboardManagerHelper.CopyFromCollection(PresentationHelper.GetSlidesData(cues));
        }

        void OnSearchKeywordCommand(string queryText)
        {
            SearchInProgress = true;
            // Earlier results are cleared before the new query starts.
            SearchResults.Clear();

            // Captured on the calling UI thread, because CurrentDispatcher on the worker would
            // return a different dispatcher.
            var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            SharedWorkerPool.Queue.AddJob((Action)(() =>
            {
                // Runs on the worker pool; each result is posted to the UI dispatcher because the
                // bound collection is changed there.
                _searchEngine.Search(queryText).ForEach(c => 
                {
                    _ = dispatcher.InvokeAsync(() =>
                    {
                        // Add result to results
                        SearchResults.Add(c);
                    });
                });

                // Reset once Search returns and all adds are queued; some results may still be
                // waiting on the dispatcher.
                SearchInProgress = false;
            }));
        }

        void OnSetTargetSearchBibleCommand(BibleTranslation bible)
        {
            SearchTargetBible = bible;
        }

        void OnTriggerSlideCommand(ArrangedCue slide)
        {
            // Triggers with the working presentation as the trigger context; scrolling is turned
            // off because the user picked the slide directly.
            _service.TriggerSlide(slide, new SlideTriggerOptions(false, false, WorkingPresentation), 0);

            ScrollToSlide = false;
        }

        void OnTriggerProximalSlideCommand(bool isNext)
        {
            ScrollToSlide = true;

            var cues = WorkingPresentation.DefaultArrangement.ArrangedCues;
            // Moves one slide from the active one. Past either end, and when no slide is active,
            // it falls back to the first cue: with 5 slides, next from index 4 asks for 5 and gets
            // cue 0, and previous from index 0 asks for -1 and also gets cue 0.
            _service.TriggerSlide(cues.ElementAtOrDefault(cues.IndexOf(ActiveSlide) + (isNext ? 1 : -1)) ?? cues[0], new SlideTriggerOptions(false, false, WorkingPresentation), 0);
        }

        void OnUpdateReferenceTextCommand(string text)
        {
            ReferenceText = text;
            // Typed text is always reparsed, even when it matches the current text.
            _referenceNeedsUpdate = true;

            UpdateContent();
        }
        #endregion Command Handling Methods
        #region Bindable Slide View Methods

        void UpdateContent()
        {
            // Only requests an update; the timer tick performs it, so rapid changes cost a single
            // regeneration.
            _contentNeedsUpdate = true;
            _timer.Start();
        }

        void ShowProgress()
        {
            // Resets cancellation and progress before each generation.
            IsSlidesCancelled = false;
            IsGeneratingSlides = true;
            SlidesProgress = 0;
        }

        void UpdatePresentationContent(BibleBase bible, bool skipUndos)
        {
            // If the bible is null, there's nothing to do.
            if (bible == null) return;

            // Only update the reference in case this is necessary (like a new slide load)
            if (_referenceNeedsUpdate)
            {
                // Parses the text against the given bible and clamps both ends to verses that
                // exist in it.
                if (BibleHelper.ParseReferenceText(bible, ReferenceText, out _startReference, out _endReference))
                {
                    _startReference = BibleHelper.ValidateBibleReference(bible, _startReference);
                    _endReference = BibleHelper.ValidateBibleReference(bible, _endReference);

                    // Something's wrong, so we're not going to continue to update the slides currently.
                    if (!_startReference.IsValid || !_endReference.IsValid)
                    {
                        // An invalid range stops here with the flag still set, so the next update
                        // tries again.
                        return;
                    }

                    // Reset flag
                    _referenceNeedsUpdate = false;

                    // Then ReferenceText will be Bible's text
                    ReferenceText = BibleHelper.GetReferenceText(bible, _startReference, _endReference);
                }
                else
                {
                    // Text that cannot be parsed clears the reference and slides, outside the undo
                    // history on the first update.
                    if (skipUndos)
                    {
                        WorkingPresentation.UndoStack.StartIgnoring();
                    }

                    ClearBibleReferences();

                    if (skipUndos)
                    {
                        WorkingPresentation.UndoStack.StopIgnoring();
                    }

                    return;
                }
            }

            if (_startReference.IsValid && _endReference.IsValid)
            {
                _updateInProgress = true;

                _ = bible.GetVerseContentRange(_startReference, _endReference).Count();

                _ = Translations.Count();

                _ = Translations.PrimaryTranslation;

                // The display options are read on the UI thread before the job is queued, so the
                // worker sees a fixed set of choices.
                var displayOptions = new BibleSlideDisplayOptions(ReferenceType, BreakOnNewVerse, DisplayTranslation, PreserveFontColor, ShowVerseNumbers, BibleSettings.Settings.GroupMixedRangeVerses);
                var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

                // Progress is shown before the job starts; the completed callback hides it.
                ShowProgress();

                SharedWorkerPool.Queue.AddJob((Action)(() =>
                {
                    try
                    {
                        // Undo recording stays off for the first update from the moment the job
                        // starts until its finally block.
                        if (skipUndos)
                        {
                            WorkingPresentation.UndoStack.StartIgnoring();
                        }

                        //GenerateSlide
                        WorkingPresentation.UpdateSlides(dispatcher,
                            _startReference, _endReference,
                            ReferenceText,
                            LoadedBibles, displayOptions,
                            Translations.PrimaryTranslation?.Abbreviation,
                            (bool completed, double progress) =>
                            {
                                // Progress arrives from the worker and is posted to the UI thread;
                                // completion sets the progress to 1.0 and ends the generating
                                // state.
                                _ = dispatcher.InvokeAsync(() =>
                                {
                                    if (completed)
                                    {
                                        SlidesProgress = 1.0;
                                        IsGeneratingSlides = false;
                                    }
                                    else
                                    {
                                        SlidesProgress = progress;
                                    }
                                });
                            }, () => IsSlidesCancelled);
                    }
                    catch (Exception e)
                    {
                        // Failures are logged and not rethrown, so the worker pool keeps running.
                        Pro.Common.Logging.Log.Error("Failed to update bible slides {0}", e);
                    }
                    finally
                    {
                        // Always cleared, so the timer can start the next pending update even
                        // after a failure.
                        _updateInProgress = false;
                        if (skipUndos)
                        {
                            WorkingPresentation.UndoStack.StopIgnoring();
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Update SearchTargetBible to keep properties in sync
        /// </summary>
        void SearchTargetBible_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BibleTranslation.Abbreviation))
            {
                var translation = sender as BibleTranslation;
                if (translation != null)
                {
                    // Persists the tracking abbreviation of the bible the target now points to, or
                    // null when it is not loaded.
                    BibleSettings.Settings.SearchTargetBible = LoadedBibles.GetLoadedBible(SearchTargetBible?.Abbreviation)?.TrackingAbbreviation;

                    // This just keeps our bible search engine up to date for the proper bible.
                    if (_searchEngine == null || _searchEngine.Abbreviation != translation.Abbreviation)
                    {
                        var bible = LoadedBibles.GetLoadedBible(translation.Abbreviation);
                        _searchEngine = bible != null ? new BibleSearchEngine(bible) : null;
                    }
                }
            }
        }

        void OnShowPurchaseProCommand()
		{
            ShowPurchasePro?.Invoke();
		}

        void OnShowPurchaseBiblesCommand()
        {
            ShowPurchaseBibles?.Invoke();
        }

        void ClearBibleReferences()
        {
            ReferenceText = string.Empty;
            // Both ends become invalid, which disables verse navigation until a new reference is
            // parsed.
            _startReference = BibleReference.Invalid;
            _endReference = BibleReference.Invalid;
            WorkingPresentation.ClearSlides();
        }

        void OnRefreshFreeBiblesCommand()
        {
            _registrationClient.TryRefreshFreeBibles(r =>
            {
                NotifyFreeBibleCommandCanExecuteChanged();
            });
        }

        void OnRefreshPurchasedBiblesCommand()
        {
            _registrationClient.TryRefreshPurchasedBibles(r =>
            {
                NotifyPurchasedBibleCommandCanExecuteChanged();
            });
        }

        void OnSetGlobalBibleForegroundTransitionCommand()
        {
            // The manager's Bible transition always follows SelectedTransition.
            _manager.BibleTransition = SelectedTransition;
        }

        /// <summary>
        /// Refresh the free bibles, then the purchased bibles.
        /// </summary>
        void OnRefreshBiblesCommand()
        {
            // Purchased bibles are refreshed only after the free-bible refresh calls back, so the
            // two requests never overlap.
            _registrationClient.TryRefreshFreeBibles(f =>
            {
                NotifyFreeBibleCommandCanExecuteChanged();

                _registrationClient.TryRefreshPurchasedBibles(p =>
                {
                    NotifyPurchasedBibleCommandCanExecuteChanged();
                });
            });
        }

        #endregion Bindable Slide View Methods
    }
}
