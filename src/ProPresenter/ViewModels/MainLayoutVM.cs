/*
 * Builds the application's main-window view model: it creates the capture and Resi services,
 * constructs every child view model, and wires their events together. The constructor registers
 * the capture controller with ServiceManager before the child view models are built. It then
 * builds each view model in an order where later ones receive earlier ones, and only after all
 * exist does it subscribe to their events. ActiveInlineView is the shared state that selects the
 * visible area: editor requests set it, and each change updates the menu layout's inline type and
 * often its active undo stack. Slide, add and editor commands forward to the presentation, Bible
 * or editor view model chosen from that view. Imports started anywhere show a shared modal
 * progress window, and a file passed in before the main window has loaded is held until a later
 * call.
 */
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
//using Pro.Common.ExceptionHandling;
//using Pro.Common.ExceptionHandling.Exceptions;
using Pro.Common.FileSystem;
using Pro.Common.MessageService;
using Pro.Common.OAuth;
//using Pro.Common.PList;
//using Pro.Common.PList.Exceptions;
using Pro.Common.ServiceManager;
//using Pro.Common.Threading;
//using Pro.Code;
using Pro.DO;
using Pro.DO.Triggering;
using Pro.Editor;
using Pro.Interprocess;
//using Pro.Interprocess.Messages;
using Pro.Localization;
using Pro.PDF;
using Pro.Reporting;
//using Pro.Reporting.EventMessages;
using Pro.ssAPI;
//using Pro.ssAPI.Enumerations;
using Pro.UI.Components;
using Pro.UI.Controls;
using Pro.UI.DialogService;
//using Pro.UI.DragDrop;
using Pro.UI.Utility;
using ProCore.Interop;
//using Pro.ssAPI.EventArgs;
using PropertyChanged;
using Pro.Registration;
//using Pro.Registration.Messages;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
//using ProPresenter.Controller.Setup;
//using ProPresenter.Controller.SongSelect;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Bibles;
using ProPresenter.DO.Cues;
using ProPresenter.DO.CCLI;
using ProPresenter.DO.Communication;
//using ProPresenter.DO.Communication.Setup;
//using ProPresenter.DO.Compare;
using ProPresenter.DO.Import;
//using ProPresenter.DO.Layout;
using ProPresenter.DO.Masks;
using ProPresenter.DO.Media;
using ProPresenter.DO.Messages;
//using ProPresenter.DO.Notepad;
//using ProPresenter.DO.Output;
using ProPresenter.DO.PCO;
using ProPresenter.DO.Playlists;
//using ProPresenter.DO.Playlists.Group;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Sync;
//using ProPresenter.DO.Templates;
//using ProPresenter.DO.Text;
//using ProPresenter.DO.ThemeChooser;
using ProPresenter.DO.Themes;
//using ProPresenter.DO.UndoStacks;
using ProPresenter.UI;
using ProPresenter.UI.Commands;
//using ProPresenter.UI.Controls;
//using ProPresenter.UI.Images;
using ProPresenter.UI.Import;
using ProPresenter.UI.ViewModels;
//using ProPresenter.UI.ViewModels.Menu;
using ProPresenter.UI.ViewModels.PCO;
using ProPresenter.UI.ViewModels.WhatsNew;
//using ProPresenter.UI.Views.Editor;
using ProPresenter.UI.Views.Preferences;
//using ProPresenter.ViewModels.Playlists.Actions;
using ProPresenter.ViewModels.Preferences;
using ProPresenter.ViewModels.WhatsNew;
//using Pro.UI.Tooltips;
using Pro.Common.Logging;
using Pro.Common.Collections;
//using Pro.BulkImporter;
using Pro.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ProPresenter.DO.Web;
//using ProPresenter.Controller.SlideTemplates;
//using ProPresenter.ViewModels.Interfaces;
//using Pro.Common.Collections.Playlists;
//using ProPresenter.DO.Props;
//using Pro.Editor.UndoStacks;
//using Pro.PDF.Events;
using ProPresenter.DO.Timer;
using ProPresenter.ViewModels.PCO;
using ProPresenter.DO.Resi;
using ProPresenter.DO.Capture;
using ProPresenter.ViewModels.Capture;
using ProPresenter.ViewModels.Preferences.Resi;
//using ProPresenter.DO.Import.ImportFormatHandlers;
using ProPresenter.DO.Export;
//using Pro.UI.Timeline;
using ProPresenter.UI.Views.Preferences.Resi;
//using ProPresenter.UI.ViewModels.Test;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.MultiTracks;
//using Pro.UI.Utility.Preferences;

#pragma warning disable RECS0165

namespace ProPresenter.ViewModels
{
	/// <summary>
	/// Root view model for the main layout. It owns the child view models and exposes them through
	/// IMainLayoutVM interface properties, routes editor and navigation requests, and keeps the
	/// menu layout's undo stack pointed at the area being worked on.
	/// </summary>
	[AddINotifyPropertyChangedInterface]
    public class MainLayoutVM : LinkedNotifyPropertyChangedBase, IMainLayoutVM
    {
        #region Variables

        /// <summary>
        /// Core manager shared with most child view models; its ActivePlaylistItem is the source
        /// for the editor and reflow commands.
        /// </summary>
        readonly CoreManager _manager;
		readonly WelcomeVM _welcomeVM;
		readonly WhatsNewVM _whatsNewVM;
        readonly PresentationVM _presentationVM;
		readonly LibraryVM _libraryVM;
		readonly ExportVM _exportVM;
		readonly ImportDocumentVM _importDocumentVM;
		readonly MultiTracksImportDialogVM _importMultiTracksVM;
		readonly AudioLibraryVM _audioLibraryVM;
		readonly MediaLibraryVM _mediaLibraryVM;
		readonly MigrationVM _migrationVM;
		readonly MenuLayoutVM _menuLayoutVM;
		readonly PresentationEditorVM _presentationEditorVM;
		readonly TemplateEditorVM _templateEditorVM;
		readonly MaskEditorVM _maskEditorVM;
		readonly AttachmentManagerVM _attachmentManagerVM;
		readonly PCOLiveVM _pcoLiveVM;
		readonly StageVM _stageVM;
		readonly OutputVM _outputDisplayVM;
		readonly PreferencesVM _preferencesVM;
		readonly ScreenConfigVM _screenConfigVM;
		readonly PropsVM _propsVM;
		readonly PrintVM _printVM;
		readonly TimerCollectionVM _timerVM;
		readonly BibleVM _bibleVM;
		readonly MessagesVM _messagesVM;
		readonly ActionDialogVM _actionDialogVM;
		readonly TemplateVM _templateVM;
		readonly CalendarVM _calendarVM;
		readonly TelestratorVM _telestratorVM;
		readonly QuickEditVM _quickEditVM;
        readonly CueInspectorVM _cueInspectorVM;
		readonly TextStyleVM _textStyleVM;
		readonly TestPatternVM _testPatternVM;
		readonly AppUpdaterVM _appUpdaterVM;
		readonly AudienceLookVM _audienceLookVM;
		readonly ScreenPreviewVM _screenPreviewVM;
		readonly ToolBarVM _toolBarVM;
		readonly RegistrationVM _registrationVM;
		readonly TransportStatusVM _transportStatusVM;
		readonly QuickSearchVM _quickSearchVM;
		readonly CaptureVM _captureVM;
		readonly MacroCollectionVM _macrosVM;
		readonly UtilityViewVM _utilityViewVM;
		readonly ClearGroupCollectionVM _clearGroupsVM;
		readonly KeyMappingVM _keyMappingVM;

		/// <summary>
		/// Starts on MainView and changes only through the ActiveInlineView setter, so every change
		/// runs that setter's callback.
		/// </summary>
		InlineType _activeInlineView = InlineType.MainView;
		/// <summary>
		/// Progress window created on the first import that asks for a dialog and reused by later
		/// imports.
		/// </summary>
		readonly Lazy<ImportProgressWindow> _importProgress = new Lazy<ImportProgressWindow>(() => new ImportProgressWindow());
		/// <summary>
		/// Path kept when ImportPendingFile is called before the main window has loaded; the next
		/// call after loading imports it.
		/// </summary>
		string _pendingFile;
		/// <summary>
		/// Assigned in HookupMessageServiceSubscription, which the constructor calls once.
		/// </summary>
		IMessageService _messageService;

		#endregion

		#region Public Properties

		/// <summary>
		/// Captured from App.Settings in the constructor; its PropertyChanged is forwarded to
		/// RaiseLinkedValues.
		/// </summary>
		public App Settings { get; }

		public ssAPIOutput OutputController { get; }

        public CommunicationOutput CommunicationOutput { get; }

		/// <summary>
		/// Reads from Settings, but the setter stores nothing here and only forwards the value to
		/// UtilityViewVM.SelectedViewType. HookupLinkActions links this property name to that one.
		/// </summary>
		public UtilityViewType SelectedUtilityView
		{
			get => Settings.SelectedUtilityView;
			set => OnSelectedUtilityViewChanged(value);
		}

        #region IMainLayoutVM Interface

		/// <summary>
		/// Each property exposes the matching private field through its interface type, so views
		/// bind to the interfaces rather than the concrete view models.
		/// </summary>
		public IWelcomeVM WelcomeVM => _welcomeVM;
		public IWhatsNewVM WhatsNewVM => _whatsNewVM;
		public ILibraryVM LibraryVM => _libraryVM;
		public IExportVM ExportVM => _exportVM;
		public IImportDocumentVM ImportDocumentVM => _importDocumentVM;
		public IAudioLibraryVM AudioLibraryVM => _audioLibraryVM;
		public IMediaLibraryVM MediaLibraryVM => _mediaLibraryVM;
		public IPresentationVM PresentationVM => _presentationVM;
		public IMigrationVM MigrationVM => _migrationVM;
		public IMenuLayoutVM MenuLayoutVM => _menuLayoutVM;
		public IPresentationEditorVM PresentationEditorVM => _presentationEditorVM;
		public ITemplateEditorVM TemplateEditorVM => _templateEditorVM;
		public IMaskEditorVM MaskEditorVM => _maskEditorVM;
		public IBiblesVM BibleVM => _bibleVM;
		public IMessagesVM MessagesVM => _messagesVM;
		public IAttachmentManagerVM PCOAttachmentManagerVM => _attachmentManagerVM;
		public IPCOLiveVM PCOLiveVM => _pcoLiveVM;
		public ITemplateVM TemplateVM => _templateVM;
		public ICalendarVM CalendarVM => _calendarVM;
		public IStageVM StageVM => _stageVM;
		public IOutputVM OutputVM => _outputDisplayVM;
		public ITimerCollectionVM TimerVM => _timerVM;
		public IPreferencesVM PreferencesVM => _preferencesVM;
		public IScreenConfigVM ScreenConfigVM => _screenConfigVM;
		public IPropsVM PropsVM => _propsVM;
		public IPrintVM PrintVM => _printVM;
		public IQuickEditVM QuickEditVM => _quickEditVM;
		public IQuickSearchVM QuickSearchVM => _quickSearchVM;
		public ICueInspectorVM CueInspectorVM => _cueInspectorVM;
		public ITelestratorVM TelestratorVM => _telestratorVM;
		public ITextStyleVM TextStyleVM => _textStyleVM;
		public ITestPatternVM TestPatternVM => _testPatternVM;
		public IAppUpdaterVM AppUpdaterVM => _appUpdaterVM;
		public IAudienceLookVM AudienceLookVM => _audienceLookVM;
		public IScreenPreviewVM ScreenPreviewVM => _screenPreviewVM;
		public IToolBarVM ToolBarVM => _toolBarVM;
		public IRegistrationVM RegistrationVM => _registrationVM;
		public ITransportStatusVM TransportStatusVM => _transportStatusVM;
		public ICaptureVM CaptureVM => _captureVM;
		public IMacroCollectionVM MacrosVM => _macrosVM;
		public IUtilityViewVM UtilityViewVM => _utilityViewVM;
		public IClearGroupCollectionVM ClearGroupsVM => _clearGroupsVM;
		public IKeyMappingVM KeyMappingVM => _keyMappingVM;

		/// <summary>
		/// The callback passed to SetValue receives the old and new values. It closes the quick
		/// edit window first, then OnInlineViewChanged updates the undo stack and the menu layout
		/// for the new view.
		/// </summary>
		public InlineType ActiveInlineView
		{
			get => _activeInlineView;
			set => SetValue(nameof(ActiveInlineView), ref _activeInlineView, value, (o , n) =>
			{
				_quickEditVM.HideQuickEditWindow();
				OnInlineViewChanged(n);
			});
		}

		/// <summary>
		/// Always false.
		/// </summary>
		public bool ShowFeedbackButton { get { return false; } }

		/// <summary>
		/// The arranged cues of the props presentation's default arrangement.
		/// </summary>
		public ImmutableObservableCollection<ArrangedCue> Props => DataVault.PropsPresentation.DefaultArrangement.ArrangedCues;

		/// <summary>
		/// Flattens the cues of every stage arrangement group into a new array on each read; the
		/// constructor raises change notification for this property whenever those groups are
		/// modified.
		/// </summary>
		public IEnumerable<SlideCue> StageLayouts => DataVault.StagePresentation.ArrangementGroups.SelectMany(g => g.Cues).ToArray();
		public MessageCollection Messages => DataVault.Messages;
		public TimerCollection Timers => DataVault.TimerDocument.Timers;

		/// <summary>
		/// Each command property builds a new RelayCommand on every read.
		/// </summary>
		public ICommand ShutdownCommand => new RelayCommand(OnShutdownCommand);

		/// <summary>
		/// The execute lambda casts the active playlist item to IDocumentCue and its presentation
		/// to CustomPresentation. CanEdit checks that same chain with safe casts and also requires
		/// IsAvailable. The default EditMode value is passed as the mode.
		/// </summary>
		public ICommand<ShowSource> ShowEditorCommand => new RelayCommand<ShowSource>(s => OnShowEditorCommand(s, (CustomPresentation) ((IDocumentCue) _manager.ActivePlaylistItem).DocumentAction.Presentation, default), s => CanEdit());

		public ICommand<ShowSource> ShowReflowEditorCommand => new RelayCommand<ShowSource>(OnShowReflowEditorCommand, s => CanEdit());

		public ICommand ToggleEditorCommand => new RelayCommand(OnToggleEditorViewCommand, CanEdit);

		public ICommand ToggleReflowEditorCommand => new RelayCommand(OnToggleReflowEditorViewCommand, CanEdit);

		/// <summary>
		/// Reports ShowSource.Timeline as its source and always opens the presentation in
		/// EditMode.Presentation; it has no CanExecute check.
		/// </summary>
		public ICommand<CustomPresentation> EditPresentationCommand => new RelayCommand<CustomPresentation>(p => OnShowEditorCommand(ShowSource.Timeline, p, EditMode.Presentation));

		public ICommand<ShowSource> EditStagePresentationCommand => new RelayCommand<ShowSource>(OnEditStagePresentationCommand);

		/// <summary>
		/// Opens the stage presentation in the stage editor, then publishes
		/// MainViewStageEditorEvent for the navigation bar, notepad and stage layout sources only.
		/// Any other source publishes nothing, but the editor is still opened.
		/// </summary>
		void OnEditStagePresentationCommand(ShowSource source)
		{
			EditPresentation(DataVault.StagePresentation, EditMode.Stage);

			switch (source)
			{
				case ShowSource.NavigationBar:
					MainViewStageEditorEvent.Publish(MainViewSource.NavigationBar);
					break;
				case ShowSource.NotepadView:
					MainViewStageEditorEvent.Publish(MainViewSource.NotepadView);
					break;
				case ShowSource.StageLayout:
					MainViewStageEditorEvent.Publish(MainViewSource.StageLayout);
					break;
				default:
					return;
			}
		}

		public ICommand<PopupType> SetSelectedViewCommand => new RelayCommand<PopupType>(OnSetSelectedViewCommand);

		public ICommand ShowRegistrationCommand => new RelayCommand(OnShowRegistration);

		/// <summary>
		/// Both next-slide commands, like the previous-slide command, are enabled only while the
		/// Bible or main view is shown; the suppression variant passes true to TriggerNextSlide.
		/// </summary>
		public ICommand TriggerNextSlideCommand => new RelayCommand(() => TriggerNextSlide(false), CanTrigger);

		public ICommand TriggerNextSlideWithSuppressionCommand => new RelayCommand(() => TriggerNextSlide(true), CanTrigger);

		public ICommand TriggerPreviousSlideCommand => new RelayCommand(TriggerPreviousSlide, CanTrigger);

		/// <summary>
		/// Whether adding is enabled depends on the add command that GetAddSlideCommand picks for
		/// the current inline view.
		/// </summary>
		public ICommand AddSlideCommand => new RelayCommand(OnAddSlideCommand, CanAddSlide);

		public ICommand<ShowSource> ShowMainViewCommand => new RelayCommand<ShowSource>(OnShowMainViewCommand);

		#endregion Public Interface

		#endregion

		#region Events

		/// <summary>
		/// Raised for the view layer, which opens the matching popup, dialog or preferences tab;
		/// the int given to OpenPreferences is a PreferencesTab value.
		/// </summary>
		public event Action<PopupType> SetSelectedView;
		public event Action<bool> ShowRegistration;
        public event Action<GeneralPlaylist> ShowCalendar;
        public event Action ShowOutputConfiguration;
		public event Action<int> OpenPreferences;

		#endregion

		#region Constructor

		/// <summary>
		/// Construction order matters. The lambdas given to PresentationVM and PCOLiveVM set
		/// _quickSearchVM.SearchText when invoked, but that field is assigned near the end of this
		/// constructor. The event hookups run only after every view model has been built.
		/// </summary>
		public MainLayoutVM(CoreManager manager, ssAPIOutput outputController, CommunicationOutput communicationOutput, Messages<AppMessages> messages, RegistrationClient registrationClient)
		{
			Settings = App.Settings;

			_manager = manager;
			OutputController = outputController;
			CommunicationOutput = communicationOutput;

			Log.Info("Opening the bible provider...");
			BibleProvider bibleProvider = new BibleProvider(registrationClient);

			Log.Info("Opening the resi plugin...");

			// The ErrorPrompt condition is a lambda, so the default stream's destination type is
			// read each time the prompt is evaluated, not when the plugin is created.
			ResiPlugin resiPlugin = new ResiPlugin(_manager.ProCore, new ErrorPrompt(() => _manager.CaptureSettings.DefaultStream.DestinationType == DestinationType.ResolumeDependent));
			// The web client asks whether the Resi plugin is installed through this lambda each
			// time it needs to know.
			WebClient webClient = new WebClient(() => resiPlugin.PluginInstalled);
			UpdateClient updateClient = new UpdateClient(resiPlugin, messages, webClient.GetLatestVersionDownloadLink);
			ResiAuthorizationInteractor resiAuthorizationInteractor = new ResiAuthorizationInteractor(webClient, resiPlugin);
			ResiController resiController = new ResiController(resiPlugin, updateClient, webClient);

			// The default capture stream is read through a lambda on each use; StartCapture is
			// wired to the capture controller's StartScreenCapture after the hookups below.
			CrashRecovery crashRecovery = new CrashRecovery(() => _manager.OutputConfiguration.CaptureSettings.DefaultStream);

			CaptureController captureController = new CaptureController(_manager, resiController, crashRecovery);
			// The same capture controller instance is registered under both service interfaces, so
			// either lookup resolves to one shared object.
			ServiceManager.RegisterInstance<ICaptureService>(captureController);
			ServiceManager.RegisterInstance<IResiService>(captureController);

			//Initialize the VMs
			Log.Info("Building VMs...");

			Log.Info("Building the welcome VM...");
			_welcomeVM = new WelcomeVM(manager, outputController, registrationClient);

			Log.Info("Building the what's new VM...");
			_whatsNewVM = new WhatsNewVM();

			Log.Info("Building the app updater VM...");
			_appUpdaterVM = new AppUpdaterVM(registrationClient);

			Log.Info("Building the library VM...");
			_libraryVM = new LibraryVM(_manager);

			Log.Info("Building the media library VM...");
			_mediaLibraryVM = new MediaLibraryVM(_manager, outputController);

			Log.Info("Building the presentation VM...");
			// Requires the library and media library view models, which is why they are built
			// before it.
			_presentationVM = new PresentationVM(_manager, outputController, communicationOutput.Devices, _libraryVM, _mediaLibraryVM, bibleProvider, searchText => _quickSearchVM.SearchText = searchText);

			PresentationMediaActionRepositoryProvider mediaActionRopository = new PresentationMediaActionRepositoryProvider();
			PresentationActionRepositoryProvider actionRepository = new PresentationActionRepositoryProvider();
			// The playlist and plain action handlers share one action repository, while media
			// actions use their own repository grouped by DataVault.GroupLabels.
			_presentationVM.SetDropOperation(new ActionDropOperation(new MediaActionHandler(mediaActionRopository, new PresentationActionRepositoryGroupStrategy(DataVault.GroupLabels)), new PlaylistActionHandler(actionRepository), new ActionHandler(actionRepository)));

			Log.Info("Building the action dialog VM...");
			// OpenLiveVideoSetup is passed as a callback so action dialogs can open the input
			// preferences tab.
			ActionDialogService actionDialogService = new ActionDialogService(communicationOutput.Devices, OpenLiveVideoSetup);
			_actionDialogVM = new ActionDialogVM(new ActionDialogContentProvider(actionDialogService));

			Log.Info("Building the template VM...");
			// The slide selector strategy, like the TextStyleFacade below, receives this instance
			// before the constructor has finished.
			_templateVM = new TemplateVM(DataVault.Themes, new SlideSelectorStrategy(this));

			Log.Info("Building the cue inspector VM...");
			_cueInspectorVM = new CueInspectorVM(_manager, outputController);

			Log.Info("Building the print VM...");
			_printVM = new PrintVM();

			Log.Info("Building the audio library VM...");
			_audioLibraryVM = new AudioLibraryVM(_manager);

			Log.Info("Building the timer collection VM...");
			_timerVM = new TimerCollectionVM(_manager);

			Log.Info("Building the bible VM...");
			_bibleVM = new BibleVM(_manager, outputController, registrationClient, bibleProvider);

			Log.Info("Building the import document VM...");
			_importDocumentVM = new ImportDocumentVM(_presentationVM);

			Log.Info("Building the import multitracks dialog VM...");
			_importMultiTracksVM = new MultiTracksImportDialogVM(_presentationVM);

			Log.Info("Building the export VM...");
			// The lambda reads the library's selected active cues when an export runs, not at
			// construction.
			_exportVM = new ExportVM(new ExportImagesInteractor(() => _libraryVM.SelectedActiveCues));

			Log.Info("Building the attachment manager VM...");
			_attachmentManagerVM = new AttachmentManagerVM(_manager.PCOConsumer);

			Log.Info("Building the pco live VM...");
			_pcoLiveVM = new PCOLiveVM(_manager, DataVault.PCOOrganization, _libraryVM.AddPCOPlaylist, _libraryVM, _attachmentManagerVM, searchText => _quickSearchVM.SearchText = searchText, manager.SongSelectConsumer);

			Log.Info("Building the presentation editor VM...");
			// Each of the three editors gets its own EditorService and PasteStrategy instance.
			_presentationEditorVM = new PresentationEditorVM(new EditorService(_manager, outputController, new PasteStrategy()));

			Log.Info("Building the template editor VM...");
			_templateEditorVM = new TemplateEditorVM(new EditorService(_manager, outputController, new PasteStrategy()));

			Log.Info("Building the mask editor VM...");
			_maskEditorVM = new MaskEditorVM(new EditorService(_manager, outputController, new PasteStrategy()));

			Log.Info("Building the output display VM...");
			_outputDisplayVM = new OutputVM(_manager);

			Log.Info("Building the migration VM...");
			_migrationVM = new MigrationVM(_manager);

			Log.Info("Building the menu layout VM...");
			// Receives the ActiveInlineView value at this point, which is MainView. Later changes
			// reach the menu layout through OnInlineViewChanged.
			_menuLayoutVM = new MenuLayoutVM(_manager, captureController, ActiveInlineView, registrationClient);

			Log.Info("Building the preferences VM...");
			_preferencesVM = new PreferencesVM(_manager, outputController, communicationOutput, messages, registrationClient, _appUpdaterVM, resiController, resiAuthorizationInteractor);

			Log.Info("Building the capture VM...");
			// The capture controller fills both service parameters, since it implements both
			// interfaces registered above.
			_captureVM = new CaptureVM(captureController, captureController, resiAuthorizationInteractor);
			_ = new ResiWebStartVM(resiController, captureController, captureController, crashRecovery);

			// Removing a screen is validated against the capture view model, so capture must be
			// built before the screen config.
			RemoveScreenOperation removeScreenOperation = new RemoveScreenOperation(new RemoveRecordingScreenValidator(_captureVM));

			Log.Info("Building the screen config VM...");
			_screenConfigVM = new ScreenConfigVM(_manager, outputController, removeScreenOperation);

			Log.Info("Building the screen preview VM...");
			_screenPreviewVM = new ScreenPreviewVM(_manager, _captureVM);

			Log.Info("Building toolbar VM...");
			_toolBarVM = new ToolBarVM(_manager, _captureVM);

			Log.Info("Building the audience look VM...");
			_audienceLookVM = new AudienceLookVM(outputController, _manager);

			Log.Info("Building the stage VM...");
			_stageVM = new StageVM(_manager, OutputController.OutputConfiguration.StageArrangementScreens, DataVault.StagePresentation);

			Log.Info("Building the props VM...");
			_propsVM = new PropsVM(_manager, outputController);

            Log.Info("Building the event calendar VM...");
            _calendarVM = new CalendarVM(DataVault.Calendar);

			Log.Info("Building the telestrator VM...");
			_telestratorVM = new TelestratorVM(_manager);

			Log.Info("Building the macro collection VM...");
			_macrosVM = new MacroCollectionVM(_manager, communicationOutput.Devices);
			// Macro action dialogs open to the left of their target, and the menu's undo stack
			// switches to the edited action's stack.
			_macrosVM.ShowActionDialog += (p, a, s, c) => { _actionDialogVM.ShowActionDialog(p, a, s, c , PlacementMode.Left, HorizontalAlignment.Left, VerticalAlignment.Center); _menuLayoutVM.ActiveUndoStack = a.UndoStack; };
			_macrosVM.UpdateDialogPlacement += p => _actionDialogVM.UpdatePlacementTarget(p);

			Log.Info("Building the utility view VM...");
			_utilityViewVM = new UtilityViewVM();

			Log.Info("Building the clear groups VM...");
			_clearGroupsVM = new ClearGroupCollectionVM();

			Log.Info("Building the hotkey mapping VM...");
			_keyMappingVM = new KeyMappingVM();

			// CCLI template edits use EditMode.CCLILicence, which EditTemplates maps to the
			// CCLIEditor view.
			_preferencesVM.EditCCLITemplate += t => EditTemplates(t, EditMode.CCLILicence);
			_templateVM.EditTheme += t =>
			{
				// A null theme means the request came from the navigation bar; any other theme
				// came from the theme pane.
				MainViewThemeEditorEvent.Publish(t == null ? MainViewSource.NavigationBar : MainViewSource.ThemePane);
				EditTemplates(t, EditMode.DefaultTemplates);
			};

			_propsVM.EditProps += p => EditPresentation(p, EditMode.Props);
			_audienceLookVM.EditMasks += EditMasks;
			// Set here because the preferences view model is built after the presentation view
			// model.
			_presentationVM.PreferencesVM = _preferencesVM;

			Log.Info("Building the quick edit VM...");
			_quickEditVM = new QuickEditVM();

			Log.Info("Building the messages VM...");
			_messagesVM = new MessagesVM(_manager, outputController);

			Log.Info("Building the text style VM...");
			_textStyleVM = new TextStyleVM(new TextStyleFacade(this));

			Log.Info("Building the test pattern VM...");
			_testPatternVM = new TestPatternVM(_manager);

			Log.Info("Building the registration VM...");
			_registrationVM = new RegistrationVM(registrationClient);

			Log.Info("Building the transport status VM...");
			_transportStatusVM = new TransportStatusVM(_manager);

			Log.Info("Building the quick search VM...");

			// The library search service also uses the presentation and PCO live view models; the
			// MultiTracks service additionally gets the import dialog and ProCore.
			LibrarySearchService librarySearchService = new LibrarySearchService(manager, _libraryVM, _presentationVM, _pcoLiveVM);
			SongSelectSearchService songSelectSearchService = new SongSelectSearchService(_presentationVM, _pcoLiveVM, manager.SongSelectConsumer);
			MultiTracksSearchService multiTracksSearchService = new MultiTracksSearchService(manager.MultiTracksConsumer, _presentationVM, _pcoLiveVM, _importMultiTracksVM, _manager.ProCore);

			// The three pages are passed in this order: library, SongSelect, then MultiTracks. The
			// library page also uses the MultiTracks search service.
			_quickSearchVM = new QuickSearchVM(new IQuickSearchPageVM[]
			{
				new LibrarySearchPageVM(librarySearchService, multiTracksSearchService),
				new SongSelectSearchPageVM(songSelectSearchService),
				new MultiTracksSearchPageVM(multiTracksSearchService)
			});
			_quickSearchVM.AssignManager(manager);

			Log.Info("Done building VMs");
            Log.Info("Hooking up VMs...");

            PresentationHeaderVM.Initialize(outputController);

            // These hookups subscribe to the child view models' fields, so they run only after
            // every view model exists.
            HookupLinkActions();
            HookupUndoStackChangedEvents();
            HookupMessageServiceSubscription();

            crashRecovery.StartCapture += captureController.StartScreenCapture;
            // Sets the first undo stack: the playlists' stack if a playlist is active, otherwise
            // the active document cue's presentation stack; if neither applies, it stays unset.
            if (_libraryVM.ActivePlaylist != null)
            {
                _menuLayoutVM.ActiveUndoStack = _libraryVM.Playlists.UndoStack;
			}
			else if (_libraryVM.ActiveCue is IDocumentCue document && document.DocumentAction?.Presentation != null)
			{
                _menuLayoutVM.ActiveUndoStack = document.DocumentAction.Presentation.UndoStack;
			}

			// Registers OnImportStarted so every import that starts goes through the shared
			// progress window.
			ImportPrompt.SetImportStarted(OnImportStarted);

			_preferencesVM.ServicesPreferenceVM.ToggleMultiTracksAuthorization += multiTracksSearchService.ToggleAuthorization;
			_preferencesVM.ServicesPreferenceVM.ToggleSongSelectAuthorization += songSelectSearchService.ToggleAuthorization;
			_preferencesVM.ServicesPreferenceVM.TogglePCOAuthorization += _pcoLiveVM.ToggleAuthorization;

            _presentationEditorVM.ShapeInspectorVM.OpenLiveVideoSetup += OpenLiveVideoSetup;
            _presentationEditorVM.SlideInspectorVM.OpenLiveVideoSetup += OpenLiveVideoSetup;
            _cueInspectorVM.InfoVM.OpenVideoInputSetup += OpenLiveVideoSetup;
			_mediaLibraryVM.OpenLiveVideoSetup += OpenLiveVideoSetup;

			// StageLayouts is recomputed on each read, so any change to the stage arrangement
			// groups must raise its change notification.
			DataVault.StagePresentation.ArrangementGroups.DataModifed += g => OnPropertyChanged(nameof(StageLayouts));

			communicationOutput.Devices.CollectionChanged += Devices_CollectionChanged;
			_bibleVM.ShowPurchasePro += () => _registrationVM.OnShowPurchase(InAppStoreType.Pro);
			_bibleVM.ShowPurchaseBibles += () => _registrationVM.OnShowPurchase(InAppStoreType.Bible);

			_appUpdaterVM.ShowPurchasePro += () => _registrationVM.OnShowPurchase(InAppStoreType.Pro);
			_appUpdaterVM.ShowUnsupportedDialog += _registrationVM.ShowUnsupportedBuildDialog;

			_preferencesVM.ScreensPreferenceVM.ShowScreenConfig += OnShowOutputConfiguration;
			// Registration, settings and presentation editor property changes all go through
			// RaiseLinkedValues, so linked actions such as those in HookupLinkActions can react.
			_presentationEditorVM.PropertyChanged += RaiseLinkedValues;

			_calendarVM.CalendarVisibleChanged += v => _menuLayoutVM.IsCalendarVisible = v;
			// Presentation action dialogs open below their target, centered, and also point the
			// menu's undo stack at the action's stack.
			_presentationVM.ShowActionDialog += (p, a, s, c) => { _actionDialogVM.ShowActionDialog(p, a, s, c, PlacementMode.Bottom, HorizontalAlignment.Center, VerticalAlignment.Stretch); _menuLayoutVM.ActiveUndoStack = a.UndoStack; };
			_presentationVM.UpdateDialogPlacementTarget += _actionDialogVM.UpdatePlacementTarget;
			_presentationVM.CustomSlideMenuVM.TemplateVM = _templateVM;
			_presentationVM.CustomSlideMenuVM.QuickEditVM = _quickEditVM;
            _presentationVM.CustomSlideMenuVM.EditCue += (cue, document) => EditPresentationCommand.Invoke(document as CustomPresentation);
            registrationClient.PropertyChanged += RaiseLinkedValues;
			Settings.PropertyChanged += RaiseLinkedValues;
			_captureVM.ResiVM.ShowResiPreferences += () => OnShowPreferences((int)PreferencesTab.ResiTab);
			_registrationVM.Downgrade += () => _appUpdaterVM.DowngradeCommand.Invoke();

			Log.Info("Done hooking up VMs");

			// Reports the SongSelect authorization, the MultiTracks status pair, and whether
			// networking and link are both on, with the link group size, once at startup.
			StartupSongSelectEvent.Publish(_manager.SongSelectConsumer.IsAuthorized);
			StartupMultiTracksEvent.Publish(App.Settings.MultiTracksChartProStatus, App.Settings.MultiTracksSlideProStatus);
			StartupNetworkLinkEvent.Publish(Network.Settings.EnableNetwork && Network.Settings.EnableLink, (uint) Network.Settings.LinkGroup.Count);
		}

		/// <summary>
		/// Slide triggering applies only to the Bible view and the main view; editors and other
		/// inline views disable the trigger commands.
		/// </summary>
		bool CanTrigger()
		{
			return ActiveInlineView.IsAnyOf(InlineType.Bible, InlineType.MainView);
		}

		/// <summary>
		/// Each step uses a safe cast, so a playlist item that is not a document cue, a missing
		/// action or a presentation that is not a CustomPresentation yields false. An available
		/// CustomPresentation is also required.
		/// </summary>
		bool CanEdit()
		{
			CustomPresentation playlistPresentation = (_manager.ActivePlaylistItem as IDocumentCue)?.DocumentAction?.Presentation as CustomPresentation;

			return playlistPresentation != null && playlistPresentation.IsAvailable;
		}

		#endregion

		#region Private Interface

		void OnShowPreferences(int tab)
		{
			OpenPreferences?.Invoke(tab);
		}

		/// <summary>
		/// Gets the message service from ServiceManager and subscribes to sync messages. Only an
		/// Unauthorized file sync result raises an alert, which names the file path; other statuses
		/// are ignored.
		/// </summary>
		void HookupMessageServiceSubscription()
		{
            _messageService = ServiceManager.GetInstance<IMessageService>();
            _messageService.SubscribeToMessage<SyncMessage>(message =>
            {
	            if (message is SyncMessage syncEvent)
	            {
		            if (syncEvent.FileSyncResult.Status == IOResult.Unauthorized)
		            {
			            MessageDialogService.ShowAlert(LocalizedStrings.Get("GLOBAL_UNAUTHORIZED_FILE_ACCESS_windows_dialog", syncEvent.FileSyncResult.FilePath));
		            }
	            }
            });

		}

        /// <summary>
        /// Registration changes notify the app updater, the editor's EditMode is mirrored into the
        /// menu layout, and SelectedUtilityView is linked to the utility view's selected type.
        /// </summary>
        void HookupLinkActions()
		{
			LinkAction(nameof(RegistrationVM.IsRegistered), _appUpdaterVM.HandleIsRegisterChanged);
			LinkAction(nameof(PresentationEditorVM.EditMode), () => MenuLayoutVM.EditMode = PresentationEditorVM.EditMode);
            LinkProperties((nameof(MainLayoutVM.SelectedUtilityView)), nameof(UtilityViewVM.SelectedViewType));
		}

		/// <summary>
		/// Every listed view model reports its current undo stack through the same local function,
		/// so the stack raised most recently becomes the menu's active undo stack.
		/// </summary>
		void HookupUndoStackChangedEvents()
		{
			void changeStack(UndoStack stack)
			{
				_menuLayoutVM.ActiveUndoStack = stack;
			}

			_presentationVM.StackChanged += changeStack;
			_libraryVM.StackChanged += changeStack;
			_audioLibraryVM.StackChanged += changeStack;
			_mediaLibraryVM.StackChanged += changeStack;
			_screenConfigVM.StackChanged += changeStack;
			_templateEditorVM.StackChanged += changeStack;
			_messagesVM.StackChanged += changeStack;
			_preferencesVM.GeneralPreferenceVM.StackChanged += changeStack;
			_timerVM.StackChanged += changeStack;
            _macrosVM.StackChanged += changeStack;
			_clearGroupsVM.StackChanged += changeStack;
        }

		#region ImportProgress
		/// <summary>
		/// Runs only for imports that request a progress dialog. The owner is set once, and
		/// centering applies only when the main window has loaded. ShowDialog is modal, so this
		/// call blocks until Process_ImportComplete closes the window. If the window is already
		/// visible, a background-priority callback reopens it only if it has been hidden by then.
		/// </summary>
		void OnImportStarted(ImportProcess process)
		{
			if (process.ShowProgressDialog)
			{
				_importProgress.Value.ImportProcess = process;
				process.ImportComplete += Process_ImportComplete;

				if (Application.Current.MainWindow?.IsLoaded ?? false)
				{
					if (_importProgress.Value.Owner == null)
					{
						_importProgress.Value.Owner = Application.Current.MainWindow;
					}

					_importProgress.Value.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				}

				if (!_importProgress.Value.IsVisible)
				{
					_importProgress.Value.ShowDialog();
				}
				else
				{
					_importProgress.Value.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
					{
						if (!_importProgress.Value.IsVisible)
						{
							_importProgress.Value.ShowDialog();
						}
					}));
				}
			}
		}

		/// <summary>
		/// Unsubscribes first so a process never keeps this handler after completing, then closes
		/// the shared window.
		/// </summary>
		private void Process_ImportComplete(ImportProcess process)
		{
			process.ImportComplete -= Process_ImportComplete;
			_importProgress.Value.Close();
		}
		#endregion

		/// <summary>
		/// Subscribed to the communication devices collection in the constructor; it does nothing
		/// with the change.
		/// </summary>
		void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// Returns early only when the Presentation inline view is already showing in the same edit
		/// mode. For example, requesting stage editing while StagePresentation is shown does not
		/// match InlineType.Presentation, so the editor is set up again.
		/// </summary>
		void EditPresentation(CustomPresentation presentation, EditMode editMode)
		{
			if (ActiveInlineView == InlineType.Presentation && _presentationEditorVM.EditMode == editMode)
			{
				return;
			}
			
			// The edit mode and presentation are set before a slide is selected, so
			// GetSelectedEditorSlide and the fallback search the slides of the new presentation.
			_presentationEditorVM.EditMode = editMode;
			_presentationEditorVM.Presentation = presentation;
			// Falls back to the editor's first slide; if the presentation has no slides, null is
			// passed.
			_presentationEditorVM.SelectSlide(GetSelectedEditorSlide(editMode) ?? _presentationEditorVM.Slides.FirstOrDefault());

			switch (editMode)
			{
				case EditMode.Stage:
					ActiveInlineView = InlineType.StagePresentation;
					break;
				case EditMode.Props:
					ActiveInlineView = InlineType.PropsPresentation;
					break;
				default:
					ActiveInlineView = InlineType.Presentation;
					break;
			}
			
			// Runs after the ActiveInlineView setter's callback, so this presentation's stack
			// replaces any stack that OnInlineViewChanged chose.
			_menuLayoutVM.ActiveUndoStack = presentation.UndoStack;
		}

		/// <summary>
		/// Picks the slide the editor should open on. Presentation mode uses the first selected
		/// slide, or the active slide if none is selected, but only if the editor contains it;
		/// otherwise it uses the editor's first slide. Stage mode uses the first stage layout and
		/// Props mode the selected prop. Any other mode returns null, leaving the choice to the
		/// caller.
		/// </summary>
		CustomSlide GetSelectedEditorSlide(EditMode editMode)
		{
			switch (editMode)
			{
				case EditMode.Presentation:
					CustomSlide presentationSlide = (_presentationVM.SelectedSlides.Any() ? _presentationVM.SelectedSlides.First() : _presentationVM.ActiveSlide)?.Source.SlideAction.Slide as CustomSlide;

					if (presentationSlide == null || !_presentationEditorVM.Slides.Contains(presentationSlide))
					{
						presentationSlide = _presentationEditorVM.Slides.FirstOrDefault();
					}

					return presentationSlide;

				case EditMode.Stage:
					return StageLayouts.FirstOrDefault()?.SlideAction.Slide as CustomSlide;

				case EditMode.Props:
					return _propsVM.SelectedItem?.SlideAction.Slide as CustomSlide;

				default:
					return null;
			}

		}

		/// <summary>
		/// Switches the view first, then picks the theme. A null theme means keep the editor's
		/// current theme. That theme is replaced by the first theme in DataVault.Themes when there
		/// is none, or, in default-template mode, when it is no longer in that collection. In CCLI
		/// mode, a current theme outside the collection is kept.
		/// </summary>
		void EditTemplates(Theme theme, EditMode editMode)
		{
			ActiveInlineView = editMode == EditMode.CCLILicence ? InlineType.CCLIEditor : InlineType.ThemeEditor;

			if (theme == null)
			{
				theme = _templateEditorVM.Theme;

				if (theme == null || (editMode == EditMode.DefaultTemplates && !DataVault.Themes.Contains(theme)))
				{
					theme = DataVault.Themes.FirstOrDefault();
				}
			}
			
			_templateEditorVM.EditMode = editMode;
			_templateEditorVM.Theme = theme;
		}

		/// <summary>
		/// Adds a mask when asked to or when there are none, so the collection is never empty when
		/// the editor opens and selects its first slide. The menu's undo stack then follows the
		/// mask collection.
		/// </summary>
		void EditMasks(bool addNewMask)
		{
			MaskCollection masks = OutputController.OutputConfiguration.Masks;
			if (addNewMask || masks.Empty())
			{
				masks.Add();
			}

			_maskEditorVM.EditMode = EditMode.Mask;
			ActiveInlineView = InlineType.MaskEditor;
			_maskEditorVM.SelectSlide(_maskEditorVM.Slides.First());
			_menuLayoutVM.ActiveUndoStack = masks.UndoStack;
		}

		/// <summary>
		/// Picks the undo stack that matches the new view; views with no case here keep the current
		/// stack. ReflowView casts the active playlist item without checks, so it relies on the
		/// active item being a document cue with a CustomPresentation, which CanEdit checks for the
		/// commands that open it. The menu layout's inline type is updated in every case.
		/// </summary>
		void OnInlineViewChanged(InlineType inlineType)
		{
			switch (inlineType)
			{
				case InlineType.Bible:
					_menuLayoutVM.ActiveUndoStack = BibleVM.WorkingPresentation?.UndoStack;
					break;
				case InlineType.MainView:
					_menuLayoutVM.ActiveUndoStack = _presentationVM.ActivePresentation?.UndoStack;
					break;
				case InlineType.ReflowView:
					_presentationEditorVM.EditMode = EditMode.Presentation;
					_presentationEditorVM.Presentation = (CustomPresentation)((IDocumentCue)_manager.ActivePlaylistItem).DocumentAction.Presentation;
					_menuLayoutVM.ActiveUndoStack = _presentationEditorVM.Presentation.UndoStack;
					break;
				case InlineType.ThemeEditor:
				case InlineType.CCLIEditor:
					_menuLayoutVM.ActiveUndoStack = _templateEditorVM.Theme?.UndoStack;
					break;
			}

			MenuLayoutVM.ActiveInlineType = inlineType;
		}

        /// <summary>
        /// Always opens the Input preferences tab; a null input leaves the current selection
        /// unchanged.
        /// </summary>
        void OpenLiveVideoSetup(LiveVideoInput videoInput)
        {
            OnShowPreferences((int)PreferencesTab.InputTab);

            if (videoInput != null)
            {
                _preferencesVM.InputPreferenceVM.SelectedVideoInput = videoInput;
            }
        }

		/// <summary>
		/// Closing the main window is the whole shutdown path here.
		/// </summary>
		void OnShutdownCommand()
		{
			Application.Current.MainWindow.Close();
		}

		/// <summary>
		/// Opens the editor, then publishes MainViewPresentationEditorEvent only for the navigation
		/// bar, notepad and timeline sources.
		/// </summary>
		void OnShowEditorCommand(ShowSource source, CustomPresentation presentation, EditMode mode)
		{
			EditPresentation(presentation, mode);

			switch (source)
			{
				case ShowSource.NavigationBar:
					MainViewPresentationEditorEvent.Publish(MainViewSource.NavigationBar);
					break;
				case ShowSource.NotepadView:
					MainViewPresentationEditorEvent.Publish(MainViewSource.NotepadView);
					break;
				case ShowSource.Timeline:
					MainViewPresentationEditorEvent.Publish(MainViewSource.Timeline);
					break;
			}
		}

		/// <summary>
		/// Switches to the reflow view; OnInlineViewChanged loads the active playlist presentation
		/// into the editor. The event is published only for the three listed sources.
		/// </summary>
		void OnShowReflowEditorCommand(ShowSource source)
		{
			ActiveInlineView = InlineType.ReflowView;

			switch (source)
			{
				case ShowSource.NavigationBar:
					MainViewReflowEditorEvent.Publish(MainViewSource.NavigationBar);
					break;
				case ShowSource.NotepadView:
					MainViewReflowEditorEvent.Publish(MainViewSource.NotepadView);
					break;
				case ShowSource.PropsLayout:
					MainViewReflowEditorEvent.Publish(MainViewSource.PropsLayout);
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// If the presentation editor is open in Presentation mode, this returns to the main view;
		/// otherwise it opens the editor on the active playlist item. Both directions report the
		/// notepad view as the source.
		/// </summary>
		void OnToggleEditorViewCommand()
		{
			if (ActiveInlineView == InlineType.Presentation && PresentationEditorVM.EditMode == EditMode.Presentation)
			{
				ShowMainViewCommand?.Invoke(ShowSource.NotepadView);
			}
			else
			{
				ShowEditorCommand?.Invoke(ShowSource.NotepadView);
			}
		}

		/// <summary>
		/// The reflow event is published whether the toggle opens or closes the reflow view.
		/// </summary>
		void OnToggleReflowEditorViewCommand()
		{
			ToggleView(InlineType.ReflowView);
			MainViewReflowEditorEvent.Publish(MainViewSource.NotepadView);
		}

		/// <summary>
		/// For example, with ReflowView already active, toggling ReflowView returns to MainView;
		/// from any other view it switches to ReflowView.
		/// </summary>
		void ToggleView(InlineType viewType)
		{
			ActiveInlineView = ActiveInlineView != viewType ? viewType : InlineType.MainView;
		}

		void OnSetSelectedViewCommand(PopupType popupType)
		{
			SetSelectedView?.Invoke(popupType);
		}

        /// <summary>
        /// The public entry shows the dialog with the registration input, while
        /// ShowRegistrationCommand passes false.
        /// </summary>
        public void ShowRegistrationDialog()
        {
            OnShowRegistration(true);
        }

        void OnShowRegistration(bool showRegistrationInput)
        {
            ShowRegistration?.Invoke(showRegistrationInput);
        }

        void OnShowRegistration()
        {
            OnShowRegistration(false);
        }

		void OnShowOutputConfiguration()
		{
			ShowOutputConfiguration?.Invoke();
		}

		void OnShowCalendar(GeneralPlaylist playlist)
		{
			ShowCalendar?.Invoke(playlist);
		}

		/// <summary>
		/// Flushes every pending library write; callers decide when it runs.
		/// </summary>
		public void CommitWriteQueue()
		{
			_libraryVM.Libraries.CommitAllInWriteQueue();
		}

		/// <summary>
		/// Imports only once the main window has loaded. For example, a call with a path before
		/// loading stores it; a later call with null or whitespace after loading imports that
		/// stored path and clears it. A non-blank argument takes the place of any stored path, and
		/// a call before loading replaces the stored value, even with null.
		/// </summary>
		public void ImportPendingFile(string pendingFile)
		{
			if (Application.Current.MainWindow?.IsLoaded ?? false)
			{
				var file = string.IsNullOrWhiteSpace(pendingFile) ? _pendingFile : pendingFile;
				
				if (!string.IsNullOrWhiteSpace(file))
				{
                    new ImportProcess(new List<string>() { file }, _manager.ProCore).StartImport();
                }

                _pendingFile = null;
			}
			else
			{
				_pendingFile = pendingFile;
			}
		}

		/// <summary>
		/// In the Bible view the Bible advances. Otherwise, when suppression is requested and
		/// SuppressVideoStart is on, the presentation's media is paused if playing or played if
		/// not, instead of advancing. In every other case the presentation advances.
		/// </summary>
		void TriggerNextSlide(bool suppress)
		{
			if (ActiveInlineView == InlineType.Bible)
			{
				BibleVM.TriggerNextSlideCommand?.Invoke();
			}
			else if (suppress && Advanced.Settings.SuppressVideoStart)
			{
				ICommand command = TransportStatusVM.PresentationStatusVM.PlaybackStatus == MediaStatus.Playing ? TransportStatusVM.PresentationStatusVM.PauseCommand : TransportStatusVM.PresentationStatusVM.PlayCommand;
				command?.Invoke();
			}
			else
			{
				PresentationVM.TriggerNextSlideCommand?.Invoke();
			}
		}

		/// <summary>
		/// Goes back in the Bible view, otherwise in the presentation.
		/// </summary>
		void TriggerPreviousSlide()
		{
			ICommand command = ActiveInlineView == InlineType.Bible ? BibleVM.TriggerPreviousSlideCommand : PresentationVM.TriggerPreviousSlideCommand;

			command?.Invoke();
		}

		void OnAddSlideCommand()
		{
			ICommand command = GetAddSlideCommand();

			command?.Invoke();
		}

		/// <summary>
		/// Enabled only when the current view has an add command and that command can execute with
		/// a null parameter.
		/// </summary>
		bool CanAddSlide()
		{
			ICommand command = GetAddSlideCommand();

			return command != null && command.CanExecute(null);
		}

		/// <summary>
		/// Only the main view and the presentation, theme and mask editors have an add command;
		/// every other view, including Bible, stage and props, returns null and so disables adding.
		/// </summary>
		ICommand GetAddSlideCommand()
		{
			switch (ActiveInlineView)
			{
				case InlineType.MainView:
					return PresentationVM.AddSlideCommand;
				case InlineType.Presentation:
					return PresentationEditorVM.AddCommand;
				case InlineType.ThemeEditor:
					return TemplateEditorVM.AddCommand;
				case InlineType.MaskEditor:
					return MaskEditorVM.AddCommand;
				default:
					return null;
			}
		}

        void OnSelectedUtilityViewChanged(UtilityViewType viewType)
        {
            UtilityViewVM.SelectedViewType = viewType;
        }

        /// <summary>
        /// Always returns to the main view, but publishes MainViewShownEvent only for the
        /// navigation bar and notepad sources.
        /// </summary>
        void OnShowMainViewCommand(ShowSource source)
        {
            ActiveInlineView = InlineType.MainView;
            switch (source)
            {
                case ShowSource.NavigationBar:
                    MainViewShownEvent.Publish(MainViewSource.NavigationBar);
                    break;
                case ShowSource.NotepadView:
                    MainViewShownEvent.Publish(MainViewSource.NotepadView);
                    break;
            }
        }
		#endregion
	}
}
