/*
 * Builds the application's main window, hosts the main layout and routes menu commands and hotkeys
 * to the layout and its view model. A static constructor registers class-wide Deselect All and
 * Rename bindings. The instance constructor installs the layout and the window-state commands.
 * Every other binding waits until an IMainLayoutVM arrives as the DataContext, which is stored in
 * MainLayoutVM and used by the key handling, the first-render setup and closing. Closing asks for
 * confirmation, or stops Resi streaming, then saves every preference group. Typed digits, letters
 * and Return in the control view trigger slides by number or hotkey.
 */
using Pro.Common.Collections;
using Pro.Common.Logging;
using Pro.Common.Utility;
using Pro.DO.Storage;
using Pro.Interprocess;
using Pro.Localization;
using Pro.UI.Commands;
using Pro.UI.Controls;
using Pro.UI.Controls.Windowing;
using Pro.UI.DialogService;
using Pro.UI.InputActions;
using Pro.UI.Utility;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Cues;
using ProPresenter.DO.InputActionMap;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Themes;
using ProPresenter.DO.Web;
using ProPresenter.Rendering;
using ProPresenter.UI;
using ProPresenter.UI.Commands;
using ProPresenter.UI.CueInspector;
using ProPresenter.UI.MediaLibrary;
using ProPresenter.UI.ViewModels;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ProPresenter
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : ChromedWindow
	{
		#region Private Members

		/// <summary>
		/// Interprocess message handler. WndProc offers every incoming window message to it before
		/// default processing.
		/// </summary>
		private readonly Pro.Interprocess.Messages<AppMessages> _messages;
		/// <summary>
		/// Splash dialog shown during startup. It is closed once, after the first render; it may be
		/// null.
		/// </summary>
		private readonly SplashDialog _splash;
		/// <summary>
		/// Output controller received from the caller. It is handed to the MainLayout at
		/// construction.
		/// </summary>
		private readonly ssAPIOutput _outputController;
		/// <summary>
		/// The window's visual content. Menu handlers, the slide trigger control and key release
		/// all go through it.
		/// </summary>
		private readonly MainLayout _mainLayout;

		/// <summary>
		/// Stays null until OnDataContextChanged receives an IMainLayoutVM. ResetKeyStates checks
		/// for that; the later handlers assume it has been set.
		/// </summary>
		private IMainLayoutVM MainLayoutVM { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// Runs once per process, before any MainWindow exists. The bindings it registers therefore
		/// apply to every ListBox, DataGrid and UIElement in the application, not only to this
		/// window.
		/// </summary>
		static MainWindow()
		{
			CommonInputActionGroup commonInputActionGroup = InputActions.Instance.CommonInputActions;

			// Command objects must exist before the class bindings below read BindCommand from the
			// same group.
			CommonApplicationCommands.InitializeCommands(commonInputActionGroup);

			// Because DataGrid and ListBox finalize their own Ctrl-A hotkey, we create a "DeslectAll" hotkey that they both share.
			CommandManager.RegisterClassCommandBinding(
				typeof(ListBox),
				new CommandBinding(
					commonInputActionGroup.DeselectAll.BindCommand,
					(s, e) => { (s as ListBox).SelectedItems.Clear(); },
					(s, e) => { e.CanExecute = (s as ListBox).SelectedItems.Count != 0 && (s as ListBox).SelectionMode != SelectionMode.Single; }));

			// Unlike the ListBox binding, DataGrid deselect only requires a non-empty selection;
			// selection mode is not checked.
			CommandManager.RegisterClassCommandBinding(
				typeof(DataGrid),
				new CommandBinding(
					commonInputActionGroup.DeselectAll.BindCommand,
					(s, e) => { (s as DataGrid).SelectedItems.Clear(); },
					(s, e) => { e.CanExecute = (s as DataGrid).SelectedItems.Count != 0; }));

			// Because DataGrid and ListBox finalize their own F2 hotkey, we create an "Rename" hotkey that they both share.
			CommandManager.RegisterClassCommandBinding(
				typeof(UIElement),
				new CommandBinding(
					commonInputActionGroup.Rename.BindCommand,
					(s, e) =>
					{
						// Rows inside a MediaCueListView are renamed through that view, and the
						// search stops there. Any other sender falls through to the generic path.
						if (s is Pro.UI.Controls.DataGridRow dataGridRow)
						{
							MediaCueListView mediaCueListView = dataGridRow.FindVisualParent<MediaCueListView>(true);
							if (mediaCueListView != null)
							{
								mediaCueListView.RenameCue(dataGridRow);
								return;
							}
						}
						// Senders that are not UIElements are ignored.
						if (!(s is UIElement parent))
							return;
						// Enters edit mode on the first visible EditableTextBlock under the
						// sender. If none is found, nothing happens.
						parent.FindVisualChild<EditableTextBlock>(t => t.IsVisible)?.EnterEditMode();
					}));
		}

		/// <summary>
		/// The caller supplies the message handler, the optional splash and the output controller.
		/// Bindings that need the view model are not created here; they wait for the DataContext.
		/// </summary>
		public MainWindow(Pro.Interprocess.Messages<AppMessages> messages, SplashDialog splash, ssAPIOutput outputController)
		{
			// Registering the window as the application's main window happens first, before any
			// layout or XAML work.
			Application.Current.MainWindow = this;

			_messages = messages;
			_splash = splash;
			_outputController = outputController;

			Log.Info("Building the main layout...");

			// The layout is built before InitializeComponent so that it exists when it replaces
			// the XAML content below.
			_mainLayout = new MainLayout(_outputController);

			// Subscribed before the window can render, so the one-time setup in OnContentRendered
			// cannot be missed.
			ContentRendered += OnContentRendered;

			Log.Info("Initialize components...");

			InitializeComponent();

			Log.Info("Showing the main layout...");

			// Replaces whatever content InitializeComponent set with the prebuilt layout.
			Content = _mainLayout;

			// Hotkey and menu bindings depend on the view model, so they are attached from this
			// handler rather than in the constructor.
			DataContextChanged += OnDataContextChanged;
			Deactivated += MainWindow_Deactivated;
			LostFocus += MainWindow_LostFocus;

			WindowMenuGroup windowMenu = InputActions.Instance.WindowMenu;
			// Window-state commands need no view model. Maximize and Restore can only execute when
			// the window is not already in that state.
			CommandBindings.Add(windowMenu.Minimize.BindCommand, () => WindowState = WindowState.Minimized);
			CommandBindings.Add(windowMenu.Maximize.BindCommand, () => WindowState = WindowState.Maximized, () => WindowState != WindowState.Maximized);
			CommandBindings.Add(windowMenu.Restore.BindCommand, () => WindowState = WindowState.Normal, () => WindowState != WindowState.Normal);

			// Gives the renderer a delegate, not a value, so each call reads the window's current
			// Scalar.
			SlidePreviewRenderer.SetGetCurrentDPI(() => Scalar);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Lets code such as the Resi QuitImmediately event close the window. Closing still saves
		/// all settings, but skips the confirmation.
		/// </summary>
		public void CloseWithoutConfirmation()
		{
			// Must be cleared before Close, because OnClosing reads the flag synchronously.
			_showCloseConfirmation = false;
			Close();
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Hooks the window procedure so that interprocess application messages are consumed here.
		/// </summary>
		protected override IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			handled = _messages.TryHandleMessage(msg);

			// A message taken by TryHandleMessage returns zero and never reaches the base
			// procedure. Any other message is processed normally.
			return handled ? IntPtr.Zero : base.WndProc(hWnd, msg, wParam, lParam, ref handled);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			// Runs after the base handler on every key release, so the layout can end any hotkey
			// it was holding.
			_mainLayout.ReleaseHotkey(e);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// While the window is inactive or has lost focus, key-up events may not arrive here. Both
		/// handlers therefore reset the key-driven state.
		/// </summary>
		private void MainWindow_Deactivated(object sender, EventArgs e)
		{
			ResetKeyStates();
		}

		private void MainWindow_LostFocus(object sender, RoutedEventArgs e)
		{
			ResetKeyStates();
		}

		/// <summary>
		/// Does nothing until a view model is attached. Otherwise it turns off the two presentation
		/// flags so they are not left on.
		/// </summary>
		private void ResetKeyStates()
		{
			if (MainLayoutVM == null)
				return;

			MainLayoutVM.PresentationVM.HideBackgroundImage = false;
			MainLayoutVM.PresentationVM.ForceFlipView = false;
		}

		/// <summary>
		/// Decides whether OnClosing asks the user. It is only cleared by CloseWithoutConfirmation.
		/// </summary>
		private bool _showCloseConfirmation = true;

		protected override void OnClosing(CancelEventArgs e)
		{
			// While Resi streaming is active, closing proceeds only if the confirmation is
			// suppressed or QuitResiStreaming returns true. Otherwise it proceeds only if the
			// confirmation is suppressed or the user accepts the quit dialog. If the close
			// proceeds, settings are saved; if not, it is cancelled.
			if (MainLayoutVM.CaptureVM.ResiVM.ResiStreaming ? !_showCloseConfirmation || MainLayoutVM.CaptureVM.ResiVM.QuitResiStreaming() : !_showCloseConfirmation || MessageDialogService.ShowSimpleContent(string.Empty, LocalizedStrings.Get("APP_QUIT_CONFIRMATION_title"), true))
				SaveAllSettings();
			else
				e.Cancel = true;
		}
		#endregion

		#region EventHandler Methods

		/// <summary>
		/// Runs once, at the first render, so startup steps that need a visible window happen after
		/// it appears.
		/// </summary>
		private void OnContentRendered(object sender, EventArgs e)
		{
			// Unsubscribing first keeps later renders from repeating the import, capture and
			// registration checks.
			ContentRendered -= OnContentRendered;
			Log.Info("Final prep...");
			_mainLayout?.OnMainWindowContentRendered();
			// Called with an empty string. The view model decides what the pending import is.
			MainLayoutVM.ImportPendingFile("");
			MainLayoutVM.CaptureVM.CheckResumeCapture();
			// From this point, a Resi request to quit immediately closes the window without any
			// confirmation dialog.
			MainLayoutVM.CaptureVM.ResiVM.QuitImmediately += CloseWithoutConfirmation;
			MainLayoutVM.RegistrationVM.CheckRegistrationExpiration();

			if (_splash != null)
			{
				Log.Info("Closing the splash dialog...");

				// Invoke runs Close on the splash's own dispatcher thread, which need not be this
				// window's thread, and waits for it.
				_splash.Dispatcher.Invoke(_splash.Close);
			}

			Log.Info("Activating the window...");

			// Brings the main window to the foreground once the splash is gone.
			Activate();
		}

		/// <summary>
		/// Called only from OnClosing, and only when the close goes ahead. It writes each
		/// preference group's settings file in turn, then finishes the capture and write-queue
		/// work.
		/// </summary>
		private void SaveAllSettings()
		{
			Log.Info("Saving all settings...");
			Preferences.Advanced.Settings.UpdateSettingsFile();
			Preferences.App.Settings.UpdateSettingsFile();
			Preferences.BibleSettings.Settings.UpdateSettingsFile();
			Preferences.Communications.Settings.UpdateSettingsFile();
			Preferences.Display.Settings.UpdateSettingsFile();
			Preferences.EditorPreferences.Settings.UpdateSettingsFile();
			Preferences.General.Settings.UpdateSettingsFile();
			Preferences.Import.Settings.UpdateSettingsFile();
			Preferences.Layout.Settings.UpdateSettingsFile();
			Preferences.MessagesPreferences.Settings.UpdateSettingsFile();
			Preferences.Network.Settings.UpdateSettingsFile();
			Preferences.Services.Settings.UpdateSettingsFile();
			Preferences.Sync.Settings.UpdateSettingsFile();
			Preferences.TelestratorPreferences.Settings.UpdateSettingsFile();
			// Runs after the preference files are written, and after a close has been accepted, so
			// a normal quit clears the stored last-capture information.
			MainLayoutVM.CaptureVM.RemoveLastCaptureInfo();
			// Flushes any writes the view model has queued before the application exits.
			MainLayoutVM.CommitWriteQueue();

			Log.Info("Done saving all settings");
		}

		/// <summary>
		/// Reacts only when the new DataContext is an IMainLayoutVM; other values, including null,
		/// leave everything unchanged. Each such change stores the view model and adds the full set
		/// of bindings again.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(e.NewValue is IMainLayoutVM other))
				return;

			// Stored before the bindings are added, because several handlers read the property,
			// not the parameter, at the time they run.
			this.MainLayoutVM = other;

			Log.Info("Updating hotkeys...");

			// Each helper below reads one input-action group and adds its commands to this
			// window's CommandBindings, so the menus and hotkeys reach them.
			ProMenuBindings(other);
			FileMenuBindings(other);
			EditMenuBindings(other);
			PresentationMenuBindings(other);
			EditorMenuBindings(other);
			CalendarMenuBindings(other);
			ScreensMenuBindings(other);
			ViewMenuBindings(other);
			WindowMenuBindings(other);
			HelpMenuBindings(other);
			ClearGroupBindings(other);
			GroupLabelBindings(other);
			MacrosBindings(other);
			PropsBindings(other);
			CommonCommandBindings(other);

			Log.Info("Done updating hotkeys");
		}

		/// <summary>
		/// Binds the application menu: About, registration, preferences, updates and quit.
		/// </summary>
		private void ProMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			ProMenuGroup proMenu = InputActions.Instance.ProMenu;

			CommandBindings.Add(proMenu.About.BindCommand, _mainLayout.OnOpenAboutCommand);
			CommandBindings.Add(proMenu.Registration.BindCommand, mainLayoutVM.ShowRegistrationCommand);
			CommandBindings.Add(proMenu.OpenPreferences.BindCommand, _mainLayout.OnOpenPreferencesCommand);
			// Each preference shortcut opens the same preferences window, at the tab given by its
			// PreferencesTab value.
			CommandBindings.Add(proMenu.General.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.GeneralTab));
			CommandBindings.Add(proMenu.Screens.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.ScreensTab));
			CommandBindings.Add(proMenu.Import.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.ImportTab));
			CommandBindings.Add(proMenu.Groups.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.GroupsTab));
			CommandBindings.Add(proMenu.Input.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.InputTab));
			CommandBindings.Add(proMenu.Network.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.NetworkTab));
			CommandBindings.Add(proMenu.Sync.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.SyncTab));
			CommandBindings.Add(proMenu.Services.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.ServicesTab));
			CommandBindings.Add(proMenu.Resi.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.ResiTab));
			CommandBindings.Add(proMenu.Audio.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.AudioTab));
			CommandBindings.Add(proMenu.Advanced.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.AdvancedTab));
			CommandBindings.Add(proMenu.Devices.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.DevicesTab));
			CommandBindings.Add(proMenu.Updates.BindCommand, () => _mainLayout.OnOpenPreferencesByIndexCommand(PreferencesTab.UpdatesTab));
			CommandBindings.Add(proMenu.CheckForUpdates.BindCommand, mainLayoutVM.AppUpdaterVM.ManuallyCheckUpdatesCommand);
			CommandBindings.Add(proMenu.Quit.BindCommand, mainLayoutVM.ShutdownCommand);
		}

		/// <summary>
		/// Binds the file menu: creating presentations, playlists and libraries, importing,
		/// exporting and printing.
		/// </summary>
		private void FileMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			FileMenuGroup fileMenu = InputActions.Instance.FileMenu;

			CommandBindings.Add(fileMenu.NewPresentation.BindCommand, _mainLayout.OnNewCommand);
			CommandBindings.Add(fileMenu.NewPlaylist.BindCommand, mainLayoutVM.LibraryVM.NewPlaylistCommand);
			CommandBindings.Add(fileMenu.NewLibrary.BindCommand, mainLayoutVM.LibraryVM.NewLibraryCommand);
			CommandBindings.Add(fileMenu.ImportFile.BindCommand, mainLayoutVM.MigrationVM.ImportPresentationCommand);
			CommandBindings.Add(fileMenu.ImportTextFromClipboard.BindCommand, mainLayoutVM.MigrationVM.ImportFromClipboardCommand);
			CommandBindings.Add(fileMenu.ImportPowerPoint.BindCommand, mainLayoutVM.MigrationVM.ImportPowerPointCommand);
			CommandBindings.Add(fileMenu.ImportMultiTracks.BindCommand, _mainLayout.OnOpenMultiTracksCommand);
			CommandBindings.Add(fileMenu.ImportSongSelect.BindCommand, _mainLayout.OnOpenSongSelectCommand);
			CommandBindings.Add(fileMenu.ImportMedia.BindCommand, mainLayoutVM.MigrationVM.ImportMediaCommand);
			CommandBindings.Add(fileMenu.ImportProLibrary.BindCommand, mainLayoutVM.MigrationVM.ImportFromPreviousVersionCommand);
			CommandBindings.Add(fileMenu.ExportPresentation.BindCommand, mainLayoutVM.LibraryVM.ExportToPro7Command);
			CommandBindings.Add(fileMenu.ExportPresentationBundle.BindCommand, mainLayoutVM.LibraryVM.ExportToBundleCommand);
			CommandBindings.Add(fileMenu.ExportText.BindCommand, mainLayoutVM.LibraryVM.ExportToTextCommand);
			CommandBindings.Add(fileMenu.ExportSlideImages.BindCommand, mainLayoutVM.ExportVM.ExportToImagesCommand);
			// The generic overload types the command parameter as a playlist of ProPresenter cues.
			CommandBindings.Add<IPlaylist<ProPresenterCue>>(fileMenu.ExportPlaylist.BindCommand, mainLayoutVM.LibraryVM.ExportPlaylistCommand);
			CommandBindings.Add(fileMenu.ExportThemes.BindCommand, mainLayoutVM.TemplateVM.ExportThemeCommand);
			// Print is only available while the layout's CanPrint reports true.
			CommandBindings.Add(fileMenu.Print.BindCommand, _mainLayout.OnPrintCommand, _mainLayout.CanPrint);
		}

		/// <summary>
		/// Text-style copy and paste take a TargetStrategy parameter. Key mapping opens its window
		/// through the layout.
		/// </summary>
		private void EditMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			EditMenuGroup editMenu = InputActions.Instance.EditMenu;

			CommandBindings.Add<TargetStrategy>(editMenu.CopyTextStyle.BindCommand, mainLayoutVM.TextStyleVM.CopyTextStyleCommand);
			CommandBindings.Add<TargetStrategy>(editMenu.PasteTextStyle.BindCommand, mainLayoutVM.TextStyleVM.PasteTextStyleCommand);
			CommandBindings.Add(editMenu.KeyMapping.BindCommand, () => { _mainLayout.OpenKeyMappingWindow(); });
		}

		/// <summary>
		/// Binds slide and background navigation, the clear commands, and reveal or show actions
		/// for the current presentation.
		/// </summary>
		private void PresentationMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			PresentationMenuGroup presentationMenu = InputActions.Instance.PresentationMenu;

			CommandBindings.Add(presentationMenu.NewSlide.BindCommand, mainLayoutVM.AddSlideCommand);
			CommandBindings.Add(presentationMenu.NextSlide.BindCommand, mainLayoutVM.TriggerNextSlideCommand);
			CommandBindings.Add(presentationMenu.PreviousSlide.BindCommand, mainLayoutVM.TriggerPreviousSlideCommand);
			CommandBindings.Add(presentationMenu.NextBackground.BindCommand, mainLayoutVM.MediaLibraryVM.TriggerNextBackgroundCommand);
			CommandBindings.Add(presentationMenu.PreviousBackground.BindCommand, mainLayoutVM.MediaLibraryVM.TriggerPreviousBackgroundCommand);
			// The ClearGroupShownSource parameter is forwarded so the layout knows where the
			// clear-group window was requested from.
			CommandBindings.Add<ClearGroupShownSource>(presentationMenu.OpenClearGroups.BindCommand, (s, e) => { _mainLayout.OpenClearGroupWindow(e); });
			CommandBindings.Add(presentationMenu.ClearSlide.BindCommand, mainLayoutVM.OutputVM.ClearSlideCommand);
			CommandBindings.Add(presentationMenu.ClearMedia.BindCommand, mainLayoutVM.OutputVM.ClearBackgroundCommand);
			CommandBindings.Add(presentationMenu.ClearProps.BindCommand, mainLayoutVM.OutputVM.ClearPropsCommand);
			CommandBindings.Add(presentationMenu.ClearAudio.BindCommand, mainLayoutVM.OutputVM.ClearAudioCommand);
			CommandBindings.Add(presentationMenu.ClearMessages.BindCommand, mainLayoutVM.OutputVM.ClearMessagesCommand);
			CommandBindings.Add(presentationMenu.ClearAnnouncements.BindCommand, mainLayoutVM.OutputVM.ClearAnnouncementCommand);
			CommandBindings.Add(presentationMenu.ClearToLogo.BindCommand, mainLayoutVM.OutputVM.DisplayLogoCommand);
			CommandBindings.Add(presentationMenu.ShowTriggeredPresentation.BindCommand, mainLayoutVM.LibraryVM.ShowTriggeredPresentationCommand);
			CommandBindings.Add(presentationMenu.ShowTriggeredAnnouncement.BindCommand, mainLayoutVM.LibraryVM.ShowTriggeredAnnouncementCommand);
			CommandBindings.Add(presentationMenu.RevealInLibrary.BindCommand, mainLayoutVM.LibraryVM.RevealInLibraryCommand);
			CommandBindings.Add(presentationMenu.SlideOnStageScreen.BindCommand, mainLayoutVM.OutputVM.ToggleSlideOnStageDisplayOnlyCommand);
		}

		/// <summary>
		/// The ruler and the two guide commands each flip a boolean on MenuLayoutVM.
		/// </summary>
		private void EditorMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			EditorMenuGroup editorMenu = InputActions.Instance.EditorMenu;

			CommandBindings.Add(editorMenu.TextApplyTextStyleToAllSlides.BindCommand, mainLayoutVM.TextStyleVM.ApplyTextStyleToAllSlidesCommand);
			CommandBindings.Add(editorMenu.ShowRulers.BindCommand, () => { mainLayoutVM.MenuLayoutVM.IsRulerVisible = !mainLayoutVM.MenuLayoutVM.IsRulerVisible; });
			CommandBindings.Add(editorMenu.ShowTemplateGuides.BindCommand, () => { mainLayoutVM.MenuLayoutVM.ShowTemplateGuides = !mainLayoutVM.MenuLayoutVM.ShowTemplateGuides; });
			CommandBindings.Add(editorMenu.ShowSlideGuides.BindCommand, () => { mainLayoutVM.MenuLayoutVM.ShowSlidesGuides = !mainLayoutVM.MenuLayoutVM.ShowSlidesGuides; });
		}

		/// <summary>
		/// Binds the calendar menu: enabling the calendar and adding an event.
		/// </summary>
		private void CalendarMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			CalendarMenuGroup calendarMenu = InputActions.Instance.CalendarMenu;

			CommandBindings.Add(calendarMenu.Enable.BindCommand, mainLayoutVM.CalendarVM.ToggleCalendarEnabledCommand);
			CommandBindings.Add(calendarMenu.NewEvent.BindCommand, mainLayoutVM.CalendarVM.AddEventCommand);
		}

		/// <summary>
		/// Binds audience and stage screen toggles, looks and layouts, screen configuration, and
		/// the capture controls.
		/// </summary>
		private void ScreensMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			ScreensMenuGroup screensMenu = InputActions.Instance.ScreensMenu;

			CommandBindings.Add(screensMenu.AudienceEnable.BindCommand, mainLayoutVM.OutputVM.ToggleAudienceScreensCommand);
			CommandBindings.Add(screensMenu.EditLooks.BindCommand, mainLayoutVM.AudienceLookVM.EditLooksCommand);
			CommandBindings.Add(screensMenu.StageEnable.BindCommand, mainLayoutVM.OutputVM.ToggleStageScreensCommand);
			CommandBindings.Add<ShowSource>(screensMenu.EditLayouts.BindCommand, mainLayoutVM.EditStagePresentationCommand);
			CommandBindings.Add(screensMenu.ConfigureScreens.BindCommand, _mainLayout.OnOpenOutputConfigurationCommand);
			CommandBindings.Add(screensMenu.StartCapture.BindCommand, mainLayoutVM.ScreenPreviewVM.CaptureVM.StartCaptureCommand);
			CommandBindings.Add(screensMenu.StopCapture.BindCommand, mainLayoutVM.ScreenPreviewVM.CaptureVM.StopCaptureCommand);
			CommandBindings.Add(screensMenu.CaptureSettings.BindCommand, mainLayoutVM.ScreenPreviewVM.CaptureVM.OpenCaptureSettingsCommand);
		}

		/// <summary>
		/// Binds the view switches, the panels the layout can open, and the remote-control web
		/// page.
		/// </summary>
		private void ViewMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			ViewMenuGroup viewMenu = InputActions.Instance.ViewMenu;

			CommandBindings.Add<ShowSource>(viewMenu.Show.BindCommand, mainLayoutVM.ShowMainViewCommand);
			CommandBindings.Add<ShowSource>(viewMenu.ShowPresentationEditor.BindCommand, mainLayoutVM.ShowEditorCommand);
			CommandBindings.Add<ShowSource>(viewMenu.ShowReflowEditor.BindCommand, mainLayoutVM.ShowReflowEditorCommand);
			CommandBindings.Add(viewMenu.ShowBibles.BindCommand, _mainLayout.OnShowBibleViewCommand);
			CommandBindings.Add(viewMenu.TogglePresentationEditor.BindCommand, mainLayoutVM.ToggleEditorCommand);
			CommandBindings.Add(viewMenu.ToggleReflowEditor.BindCommand, mainLayoutVM.ToggleReflowEditorCommand);
			CommandBindings.Add(viewMenu.ToggleBibles.BindCommand, _mainLayout.OnToggleBibleViewCommand);
			CommandBindings.Add(viewMenu.ContinuousPlaylist.BindCommand, mainLayoutVM.PreferencesVM.GeneralPreferenceVM.ShowMultiplePlaylistItemsCommand);
			CommandBindings.Add(viewMenu.AudioBin.BindCommand, _mainLayout.OnOpenAudioCommand);
			CommandBindings.Add(viewMenu.Stage.BindCommand, _mainLayout.OnOpenStageDisplayControlCommand);
			CommandBindings.Add(viewMenu.Timers.BindCommand, _mainLayout.OnOpenTimersCommand);
			CommandBindings.Add(viewMenu.Messages.BindCommand, _mainLayout.OnOpenMessagesCommand);
			CommandBindings.Add(viewMenu.Props.BindCommand, _mainLayout.OnOpenPropsCommand);
			CommandBindings.Add(viewMenu.Macros.BindCommand, _mainLayout.OnOpenMacrosCommand);
			CommandBindings.Add(viewMenu.PlanningCenter.BindCommand, _mainLayout.OnOpenPCOLiveCommand);
			CommandBindings.Add(viewMenu.ToggleMediaBin.BindCommand, _mainLayout.OnToggleMediaBinCommand);
			CommandBindings.Add(viewMenu.MediaStore.BindCommand, _mainLayout.OnShowStoreViewCommand);
			CommandBindings.Add<GeneralPlaylist>(viewMenu.Calendar.BindCommand, mainLayoutVM.CalendarVM.ShowCalendarCommand);
			CommandBindings.Add(viewMenu.ActionPalette.BindCommand, _mainLayout.OnOpenActionPaletteCommand);
			CommandBindings.Add(viewMenu.TestPatterns.BindCommand, _mainLayout.OnOpenTestPatternsCommand);
			CommandBindings.Add(viewMenu.DownloadManager.BindCommand, _mainLayout.OnOpenDownloadManagerCommand);
			// Only available while networking is enabled. The link is built from the configured
			// network port when the command runs.
			CommandBindings.Add(viewMenu.OpenProPresenterControl.BindCommand, () => ProcessHelper.StartProcess(WebSource.ProPresenterControlLink(Preferences.Network.Settings.NetworkPort)), () => Preferences.Network.Settings.EnableNetwork);
		}

		/// <summary>
		/// Binds the window menu entry that reopens the welcome dialog.
		/// </summary>
		private void WindowMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			WindowMenuGroup windowMenu = InputActions.Instance.WindowMenu;

			CommandBindings.Add(windowMenu.WelcomeToPro.BindCommand, mainLayoutVM.WelcomeVM.ShowWelcomeDialogCommand);
		}

		/// <summary>
		/// Help and feedback open web pages. The stats entry flips an application setting.
		/// </summary>
		private void HelpMenuBindings(IMainLayoutVM mainLayoutVM)
		{
			HelpMenuGroup helpMenu = InputActions.Instance.HelpMenu;

			CommandBindings.Add(helpMenu.ProHelp.BindCommand, () => ProcessHelper.StartProcess(WebSource.Help));
			CommandBindings.Add(helpMenu.Feedback.BindCommand, () => ProcessHelper.StartProcess(WebSource.OpenFeedback));
			CommandBindings.Add(helpMenu.WhatsNew.BindCommand, mainLayoutVM.WhatsNewVM.ShowDialogCommand);
			CommandBindings.Add(helpMenu.FindMyMouse.BindCommand, _mainLayout.OnFindMyMouseCommand);
			CommandBindings.Add(helpMenu.AdvancedOnScreenStats.BindCommand, () => Preferences.App.Settings.ShowAdvancedOnScreenStats = !Preferences.App.Settings.ShowAdvancedOnScreenStats);
		}

		/// <summary>
		/// Binds one command per clear-group input action, kept in step with the group through
		/// SetupCollection.
		/// </summary>
		private void ClearGroupBindings(IMainLayoutVM mainLayoutVM)
		{
			ClearGroupGroup group = InputActions.Instance.ClearGroups;
			SetupCollection<ClearGroupInputAction>(group, i =>
			{
				// Looks the action's clear group up in the view model's collection. If it is not
				// found, null is passed to the trigger command.
				var clearGroup = mainLayoutVM.ClearGroupsVM.ClearGroupCollection.FirstOrDefault(c => c == i.ClearGroup);
				mainLayoutVM.OutputVM.TriggerClearGroupCommand?.Invoke(clearGroup);
			});
		}

		/// <summary>
		/// Group-label hotkeys take the same path as a letter typed in OnKeyDown: update the slide
		/// hotkey, then trigger it.
		/// </summary>
		private void GroupLabelBindings(IMainLayoutVM mainLayoutVM)
		{
			GroupLabelGroup group = InputActions.Instance.GroupLabels;
			SetupCollection<GroupLabelInputAction>(group, i =>
			{
				// Counts the arranged cues of the active arrangement when the active playlist item
				// is a document cue; in every other case the count is 0.
				int slideCount = (MainLayoutVM.PresentationVM.ActivePlaylistItem as IDocumentCue)?.DocumentAction?.ActiveArrangement?.ArrangedCues.Count ?? 0;
				_mainLayout.SlideTriggerControl.UpdateSlideHotkey(i.KeyboardGesture.Key.GetData().Key, slideCount);
				MainLayoutVM.PresentationVM.TriggerHotkeyCommand?.Invoke(_mainLayout.SlideTriggerControl.SlideHotkey);
			});
		}

		/// <summary>
		/// Binds one command per macro input action. The macro is looked up in MacrosVM by identity
		/// and passed to the trigger command.
		/// </summary>
		private void MacrosBindings(IMainLayoutVM mainLayoutVM)
		{
			MacroGroup group = InputActions.Instance.Macros;
			SetupCollection<MacroInputAction>(group, i =>
			{
				var macro = mainLayoutVM.MacrosVM.Macros.FirstOrDefault(m => m.Macro == i.Macro);
				mainLayoutVM.MacrosVM.TriggerMacroCommand?.Invoke(macro);
			});
		}

		/// <summary>
		/// Binds one command per prop input action. The prop is matched on the Source of the view
		/// model's props, then toggled.
		/// </summary>
		private void PropsBindings(IMainLayoutVM mainLayoutVM)
		{
			PropsGroup group = InputActions.Instance.Props;
			SetupCollection<PropInputAction>(group, i =>
			{
				var arrangedCue = mainLayoutVM.Props.FirstOrDefault(a => a.Source == i.Prop);
				mainLayoutVM.PropsVM.TogglePropCommand?.Invoke(arrangedCue.Source);
			});
		}

		/// <summary>
		/// Binds the shared actions: find, undo and redo, open file, navigation, PCO playlists,
		/// themes and the media inspector.
		/// </summary>
		private void CommonCommandBindings(IMainLayoutVM mainLayoutVM)
		{
			CommonInputActionGroup commonActions = InputActions.Instance.CommonInputActions;
			ProPresenterGroup proActions = InputActions.Instance.ProCommon;

			// Configuring a group hotkey can always execute.
			CommandBindings.Add(proActions.ConfigureGroupHotkey.BindCommand, () => _mainLayout.ConfigureGroupLabelHotkey(), () => true);
			// Open shows the resource's file in the file explorer. It is enabled only when the
			// parameter is non-null and the file exists on disk.
			CommandBindings.Add<IFileResource>(commonActions.Open.BindCommand, f => ProcessHelper.ShowFileInExplorer(f.Path), f => f != null && File.Exists(f.Path));
			// The first argument tells the layout whether the find command was raised on this
			// window itself.
			CommandBindings.Add<SearchContext>(commonActions.Find.BindCommand, (s, e) => { _mainLayout.OnFindCommand(s == this, e); });
			CommandBindings.Add(commonActions.Undo.BindCommand, mainLayoutVM.MenuLayoutVM.UndoCommand);
			CommandBindings.Add(commonActions.Redo.BindCommand, mainLayoutVM.MenuLayoutVM.RedoCommand);
			CommandBindings.Add(proActions.NextSlideWithSuppression.BindCommand, mainLayoutVM.TriggerNextSlideWithSuppressionCommand);
			CommandBindings.Add(proActions.RefreshPCOPlaylist.BindCommand, mainLayoutVM.LibraryVM.RefreshPCOPlaylistCommand);
			CommandBindings.Add(proActions.ConvertPCOPlaylist.BindCommand, mainLayoutVM.LibraryVM.ConvertPCOPlaylistCommand);
			CommandBindings.Add(proActions.NewPCOPlaylist.BindCommand, mainLayoutVM.PCOLiveVM.ShowPlanBrowserCommand);
			CommandBindings.Add(proActions.OpenPCOAttachmentManager.BindCommand, _mainLayout.OnOpenPCOAttachmentManagerCommand);
			CommandBindings.Add(commonActions.NavigateDown.BindCommand, mainLayoutVM.PresentationVM.GoToNextPresentationCommand);
			CommandBindings.Add(commonActions.NavigateUp.BindCommand, mainLayoutVM.PresentationVM.GoToPreviousPresentationCommand);
			CommandBindings.Add(proActions.NewTheme.BindCommand, mainLayoutVM.TemplateVM.NewThemeCommand);
			CommandBindings.Add<Theme>(proActions.EditTheme.BindCommand, mainLayoutVM.TemplateVM.EditThemeCommand);
			CommandBindings.Add<Theme>(proActions.DeleteTheme.BindCommand, mainLayoutVM.TemplateVM.DeleteThemeCommand);
			CommandBindings.Add(proActions.AddSelectionToNewTheme.BindCommand, mainLayoutVM.TemplateVM.AddSelectionToNewThemeCommand);
			CommandBindings.Add<Theme>(proActions.AddSelectionToTheme.BindCommand, mainLayoutVM.TemplateVM.AddSelectionToThemeCommand);
			// The media inspector opens only when an InspectorParameter is supplied.
			CommandBindings.Add<InspectorParameter>(proActions.OpenMediaInspector.BindCommand, _mainLayout.OnOpenMediaInspectorCommand, i => i != null);
		}

		/// <summary>
		/// Turns bare key presses into slide triggers, but only in the control view. Keys pressed
		/// with Ctrl, Alt or Shift, or input the UI reports as restricted, are ignored.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			//Handle Group label hotkeys.
			if (_mainLayout.ActiveInlineView != InlineType.Control || KeyboardHelper.IsModifierPressed(ModifierKeys.Control, ModifierKeys.Alt, ModifierKeys.Shift) || UIHelper.IsInputRestricted(e))
				return;

			Key key = e.Key;
			// Upper bound handed to the slide trigger control: the cue count of the active
			// arrangement, or 0 when the active item is not a document cue.
			int slideCount = (MainLayoutVM.PresentationVM.ActivePlaylistItem as IDocumentCue)?.DocumentAction?.ActiveArrangement?.ArrangedCues.Count ?? 0;
			// Both the top-row digit keys and the numeric keypad digits are accepted.
			if (key >= Key.D0 && key <= Key.D9 || key >= Key.NumPad0 && key <= Key.NumPad9)
			{
				// Key.D0 to D9 lie below NumPad0 in the Key enum, so this test picks the base.
				// NumPad7 gives 7 and D3 gives 3.
				int digit = key >= Key.NumPad0 ? key - Key.NumPad0 : key - Key.D0;
				_mainLayout.SlideTriggerControl.UpdateSlideNumber(digit, slideCount);
			}
			else if (key >= Key.A && key <= Key.Z)
			{
				// Letter keys A to Z, which lie between D9 and NumPad0 in the enum, update the
				// hotkey and trigger it at once.
				_mainLayout.SlideTriggerControl.UpdateSlideHotkey(key, slideCount);
				MainLayoutVM.PresentationVM.TriggerHotkeyCommand?.Invoke(_mainLayout.SlideTriggerControl.SlideHotkey);
			}
			else
			{
				// Any other key is ignored, unless it is Return while the slide-number popup can
				// be shown.
				if (key != Key.Return || !_mainLayout.SlideTriggerControl.CanShowPopup)
					return;
				// The collected slide number, such as "12", is parsed and sent to the number
				// trigger. Text that does not parse sends nothing.
				if (int.TryParse(_mainLayout.SlideTriggerControl.SlideNumber, out int slideNumber))
					MainLayoutVM.PresentationVM.TriggerNumberCommand?.Invoke(slideNumber);
				// The popup is turned off after Return whether or not the number parsed.
				_mainLayout.SlideTriggerControl.CanShowPopup = false;
			}
		}

		/// <summary>
		/// Keeps CommandBindings in step with a dynamic action group. It binds every current action
		/// of type T, then follows the group's CollectionChanged events. Each binding runs the
		/// handler with its action, and can execute only while focus is outside text input; the
		/// last delegate receives the opposite test.
		/// </summary>
		private void SetupCollection<T>(InputActionGroupBase group, Action<T> handler) where T : InputAction
		{
			group.CollectionChanged+=(s, e) => 
			{
				// Bindings for removed actions are taken out by their BindCommand, so stale
				// hotkeys stop working.
				e.OldItems?.OfType<T>().ForEach(c => CommandBindings.Remove(c.BindCommand));
				// Newly added actions get the same binding as the initial ones.
				e.NewItems?.OfType<T>().ForEach(action => { CommandBindings.Add(action.BindCommand, () => handler(action), () => IsNotTextInputFocused<T>(), () => !IsNotTextInputFocused<T>()); });
			};
			// Actions already in the group are bound immediately; the CollectionChanged handler
			// only covers later changes.
			group.OfType<T>().ForEach(action => { CommandBindings.Add(action.BindCommand, () => handler(action), () => IsNotTextInputFocused<T>(), () => !IsNotTextInputFocused<T>()); });
		}

		/// <summary>
		/// Reports false while keyboard focus is in a FormattedTextBox or any TextBoxBase, such as
		/// TextBox or RichTextBox. The focused element is read at each call.
		/// </summary>
		private static bool IsNotTextInputFocused<T>() where T : InputAction
		{
			return !(Keyboard.FocusedElement is FormattedTextBox) && !(Keyboard.FocusedElement is TextBoxBase);
		}


		#endregion

	}
}
