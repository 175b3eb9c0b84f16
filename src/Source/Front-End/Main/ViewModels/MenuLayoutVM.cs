/*
 * Exposes the state and commands that the main menu binds to, mostly by reading through to the
 * core manager, editor preferences, app settings, data vault and capture service instead of
 * keeping its own copies. The constructor subscribes to those sources' property-changed events and
 * routes them to RaiseLinkedValues, while the LinkProperties calls pair each source property name
 * with the menu properties it drives. Stage layouts are flattened from the stage presentation's
 * arrangement groups, and handlers on the group collection and on each group's cue collection keep
 * subscriptions in step and re-raise StageLayouts. Only a few values, such as the inline type,
 * edit mode and undo stack, are held locally and change through their setters.
 */
using Microsoft.Win32;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Registration;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Capture;
using ProPresenter.DO.ClearGroups;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Export;
using ProPresenter.DO.Import;
using ProPresenter.DO.InputActionMap;
using ProPresenter.DO.Looks;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Timer;
using ProPresenter.DO.Web;
using ProPresenter.UI;
using ProPresenter.UI.Commands;
using ProPresenter.UI.Export;
using ProPresenter.UI.ViewModels;
using ProPresenterCore.ProCore.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ProPresenter.ViewModels
{
	public class MenuLayoutVM : LinkedNotifyPropertyChangedBase, IMenuLayoutVM, INotifyPropertyChanged
	{
		private readonly CoreManager _manager;

		private readonly ITriggering _service;

		private readonly RegistrationClient _registrationClient;

		private readonly ICaptureService _captureService;

		private UndoStack _activeUndoStack;

		private InlineType _activeInlineType;

		private EditMode _editMode;

		private bool _isCalendarVisible;

		private bool _isRecording;

		private bool _hiddenOptionsVisible;

		public bool ShowFeedbackMenu => false;

		/// <summary>
		/// Chooses where text-editing menu items are sent: reflow text goes to the reflow editor, a
		/// reflow image goes to the reflow target, and every other inline type goes to the general
		/// editor.
		/// </summary>
		public CommandTargetType EditorTextCommandTarget
		{
			get
			{
				switch (ActiveInlineType)
				{
				case InlineType.ReflowText:
					return CommandTargetType.ReflowEditor;
				case InlineType.ReflowImage:
					return CommandTargetType.Reflow;
				default:
					return CommandTargetType.Editor;
					}
			}
		}

		/// <summary>
		/// Reflow text maps to the text editor, a reflow image to the image editor, and anything
		/// else to the slide show.
		/// </summary>
		public CommandTargetType EditorCommandTarget
		{
			get
			{
				switch (ActiveInlineType)
				{
				case InlineType.ReflowText:
					return CommandTargetType.TextEditor;
				case InlineType.ReflowImage:
					return CommandTargetType.ImageEditor;
				default:
					return CommandTargetType.SlideShow;
					}
			}
		}

		public bool IsOutputVisible => _manager.AudienceEnable;

		/// <summary>
		/// The four editor toggles read and write the shared editor preferences directly, and their
		/// change notifications come back through the ShowRuler, ShowTemplateGuidelines,
		/// ShowSlideGuidelines and ScaleToFit links registered in the constructor.
		/// </summary>
		public bool IsRulerVisible
		{
			get
			{
				return EditorPreferences.Settings.ShowRuler;
			}
			set
			{
				EditorPreferences.Settings.ShowRuler = value;
			}
		}

		public bool ShowTemplateGuides
		{
			get
			{
				return EditorPreferences.Settings.ShowTemplateGuidelines;
			}
			set
			{
				EditorPreferences.Settings.ShowTemplateGuidelines = value;
			}
		}

		public bool ShowSlidesGuides
		{
			get
			{
				return EditorPreferences.Settings.ShowSlideGuidelines;
			}
			set
			{
				EditorPreferences.Settings.ShowSlideGuidelines = value;
			}
		}

		public bool IsScaleToFitActive
		{
			get
			{
				return EditorPreferences.Settings.ScaleToFit;
			}
			set
			{
				EditorPreferences.Settings.ScaleToFit = value;
			}
		}

		public bool IsRegistered => _registrationClient.IsRegistered;

		public InlineType ActiveInlineType
		{
			get
			{
				return _activeInlineType;
			}
			set
			{
				// The callback re-raises the visibility and command-target properties, because
				// each of them is computed from the inline type.
				SetValue("ActiveInlineType", ref _activeInlineType, value, delegate
				{
					OnPropertyChanged("IsEditorMenuVisible");
					OnPropertyChanged("IsReflowMenuVisible");
					OnPropertyChanged("EditorTextCommandTarget");
					OnPropertyChanged("EditorCommandTarget");
				});
			}
		}

		public EditMode EditMode
		{
			get
			{
				return _editMode;
			}
			set
			{
				SetValue("EditMode", ref _editMode, value);
			}
		}

		/// <summary>
		/// True only for the plain Reflow type, not for ReflowText or ReflowImage.
		/// </summary>
		public bool IsReflowMenuVisible => ActiveInlineType == InlineType.Reflow;

		/// <summary>
		/// Yields the audience screens first, followed by the stage screens, as one sequence.
		/// </summary>
		public IEnumerable<ScreenArrangementBase> Screens => _manager.OutputConfiguration.AudienceArrangementScreens.Concat<ScreenArrangementBase>(_manager.OutputConfiguration.StageArrangementScreens);

		public AudienceLookCollection AudienceLooks => _manager.OutputConfiguration.AudienceLooks;

		public LiveAudienceLook LiveAudienceLook => _manager.OutputConfiguration.LiveLook;

		/// <summary>
		/// The setter stores nothing: it asks the manager to show or hide the audience screens, and
		/// the getter reflects the manager's state.
		/// </summary>
		public bool AudienceEnable
		{
			get
			{
				return _manager.AudienceEnable;
			}
			set
			{
				if (value)
				{
					_manager.ShowAudienceScreens();
				}
				else
				{
					_manager.HideAudienceScreens();
				}
			}
		}

		public bool StageEnable
		{
			get
			{
				return _manager.StageEnable;
			}
			set
			{
				if (value)
				{
					_manager.ShowStageScreens();
				}
				else
				{
					_manager.HideStageScreens();
				}
			}
		}

		/// <summary>
		/// Copies every cue of every stage arrangement group into a new array on each read, so
		/// callers get a snapshot that is refreshed only when StageLayouts is raised.
		/// </summary>
		public IEnumerable<SlideCue> StageLayouts => DataVault.StagePresentation.ArrangementGroups.SelectMany((CueGroup g) => g.Cues).ToArray();

		/// <summary>
		/// Null when the manager has no logo, because of the null-conditional access.
		/// </summary>
		public ImageSource LogoImageSource => _manager.Logo?.VisualMedia.Drawing.PreviewImage;

		public TimerCollection Timers => DataVault.TimerDocument.Timers;

		public bool SlideOnStageDisplayOnly => _manager.SlideOnStageDisplayOnly;

		public UndoStack ActiveUndoStack
		{
			get
			{
				return _activeUndoStack;
			}
			set
			{
				SetValue("ActiveUndoStack", ref _activeUndoStack, value);
			}
		}

		public bool CalendarEnabled => DataVault.Calendar.IsActive;

		public bool IsCalendarVisible
		{
			get
			{
				return _isCalendarVisible;
			}
			set
			{
				SetValue("IsCalendarVisible", ref _isCalendarVisible, value);
			}
		}

		public string ManualLink => WebSource.UserManual;

		public string HelpLink => WebSource.Help;

		public string SubmitTicketLink => WebSource.SubmitTicket;

		public AudienceScreenArrangementCollection AudienceScreens => OutputVault.AudienceScreenArrangementCollection;

		public StageScreenArrangementCollection StageScreens => OutputVault.StageScreenArrangementCollection;

		public bool IsRecording
		{
			get
			{
				return _isRecording;
			}
			set
			{
				SetValue("IsRecording", ref _isRecording, value);
			}
		}

		public string StartStopButtonLabel => _captureService.StartStopButtonLabel;

		public bool ShowAdvancedOnScreenStats => App.Settings.ShowAdvancedOnScreenStats;

		public bool HiddenOptionsVisible
		{
			get
			{
				return _hiddenOptionsVisible;
			}
			set
			{
				SetValue("HiddenOptionsVisible", ref _hiddenOptionsVisible, value);
			}
		}

		public ClearGroupCollection ClearGroups => DataVault.ClearGroups;

		/// <summary>
		/// A new command is built on each read, and with no active undo stack it does nothing.
		/// </summary>
		public ICommand UndoCommand => new RelayCommand(delegate
		{
			ActiveUndoStack?.Undo();
		});

		public ICommand RedoCommand => new RelayCommand(delegate
		{
			ActiveUndoStack?.Redo();
		});

		public ICommand<ScreenArrangementBase> SetScreenPreviewCommand => new RelayCommand<ScreenArrangementBase>(OnSetScreenPreviewCommand);

		/// <summary>
		/// The inline type is written to the field rather than through the setter, so no change
		/// notifications fire during construction.
		/// </summary>
		public MenuLayoutVM(CoreManager manager, ICaptureService captureService, InlineType activeInlineType, RegistrationClient registrationClient)
		{
			_manager = manager;
			_service = new TriggerService(manager);
			_activeInlineType = activeInlineType;
			_registrationClient = registrationClient;
			_captureService = captureService;
			LinkProperties("SlideOnStageDisplayOnly", "SlideOnStageDisplayOnly");
			// A change to the manager's AudienceEnable re-raises both IsOutputVisible and
			// AudienceEnable, since both read that value.
			LinkProperties("AudienceEnable", new string[] { "IsOutputVisible", "AudienceEnable" });
			LinkProperties("StageEnable", "StageEnable");
			LinkProperties("Logo", "LogoImageSource");
			LinkProperties("ShowRuler", "IsRulerVisible");
			LinkProperties("ShowTemplateGuidelines", "ShowTemplateGuides");
			LinkProperties("ShowSlideGuidelines", "ShowSlidesGuides");
			LinkProperties("ScaleToFit", "IsScaleToFitActive");
			LinkProperties("IsActive", "CalendarEnabled");
			LinkProperties("ShowAdvancedOnScreenStats", "ShowAdvancedOnScreenStats");
			// IsRegistered reads straight from the registration client, so that client's change
			// event is turned into a property-change notification here.
			_registrationClient.RegistrationChanged += delegate
			{
				OnPropertyChanged("IsRegistered");
			};
			_manager.PropertyChanged += RaiseLinkedValues;
			EditorPreferences.Settings.PropertyChanged += RaiseLinkedValues;
			DataVault.Calendar.PropertyChanged += RaiseLinkedValues;
			App.Settings.PropertyChanged += RaiseLinkedValues;
			// Playlist item changes move the RaiseLinkedValues subscription from the old item to
			// the new one, so only the active item feeds linked values.
			_manager.ActivePlaylistItemChanged += OnActivePlaylistItemChanged;
			ExportPrompt.SetExportStarted(OnExportStarted);
			// Subscribes to the group collection and then to the cues of each group already
			// present, so groups added later are picked up by ArrangementGroups_CollectionChanged.
			DataVault.StagePresentation.ArrangementGroups.CollectionChanged += ArrangementGroups_CollectionChanged;
			(from g in DataVault.StagePresentation.ArrangementGroups.OfType<CueGroup>()
			select g.Cues).ForEach(delegate(INotifyCollectionChanged cs)
			{
				cs.CollectionChanged += Cues_CollectionChanged;
			});
			// When the start/stop label changes, the start and stop capture commands re-query
			// whether they can run before the label itself is re-raised.
			LinkAction("StartStopButtonLabel", delegate
			{
				ScreensMenuGroup screensMenu = InputActions.Instance.ScreensMenu;
				(screensMenu.StartCapture.BindCommand as ICommand as RelayCommand)?.NotifyCanExecuteChanged();
				(screensMenu.StopCapture.BindCommand as ICommand as RelayCommand)?.NotifyCanExecuteChanged();
				OnPropertyChanged("StartStopButtonLabel");
			});
			_captureService.ScreenCaptureStatusChanged += Coremanager_OutputRecordingStatusChanged;
			_captureService.PropertyChanged += RaiseLinkedValues;
		}

		private void Coremanager_OutputRecordingStatusChanged(ProScreenCaptureStatus recordingStatus)
		{
			// Any state other than not-recording counts as recording.
			IsRecording = recordingStatus.State != ProScreenRecordingState.StateNotRecording;
		}

		private void OnActivePlaylistItemChanged(ProPresenterCue oldItem, ProPresenterCue newItem)
		{
			// Each side is checked separately, because either item may be null.
			if (newItem != null)
			{
				newItem.PropertyChanged += RaiseLinkedValues;
			}
			if (oldItem != null)
			{
				oldItem.PropertyChanged -= RaiseLinkedValues;
			}
		}

		/// <summary>
		/// Lets the user pick several files that match the filter and passes them to a new import
		/// process. A cancelled dialog or an empty selection starts nothing.
		/// </summary>
		private void ImportFiles(string fileFilter)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog
			{
				Multiselect = true,
				Filter = fileFilter
			};
			if (openFileDialog.ShowDialog() == true && openFileDialog.FileNames.Any())
			{
				new ImportProcess(openFileDialog.FileNames, _manager.ProCore).StartImport();
			}
		}

		/// <summary>
		/// Registered as the export-start callback. The progress window is modal, so this call
		/// blocks until the ExportComplete subscription closes the window.
		/// </summary>
		private void OnExportStarted(ExportProcess process)
		{
			ExportProgressWindow exportProgressWindow = new ExportProgressWindow
			{
				ExportProcess = process
			};
			process.ExportComplete += exportProgressWindow.Close;
			exportProgressWindow.ShowDialog();
		}

		private void OnSetScreenPreviewCommand(ScreenArrangementBase selectedScreen)
		{
			// A null selection becomes Guid.Empty, which is both sent to the manager and saved in
			// the settings.
			Guid guid = selectedScreen?.ID ?? Guid.Empty;
			_manager.SetPreviewScreenID(guid);
			App.Settings.SelectedPreviewScreenID = guid;
		}

		/// <summary>
		/// Detaches from removed groups before attaching to added ones, so a replace swaps the
		/// handlers without leaving the old cue collections subscribed. Only CueGroup items are
		/// considered.
		/// </summary>
		private void ArrangementGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			IList oldItems = e.OldItems;
			if (oldItems != null)
			{
				(from CueGroup g in oldItems.OfType<CueGroup>()
				select g.Cues).ForEach(delegate(INotifyCollectionChanged cs)
				{
					cs.CollectionChanged -= Cues_CollectionChanged;
				});
			}
			IList newItems = e.NewItems;
			if (newItems != null)
			{
				(from CueGroup g in newItems.OfType<CueGroup>()
				select g.Cues).ForEach(delegate(INotifyCollectionChanged cs)
				{
					cs.CollectionChanged += Cues_CollectionChanged;
				});
			}
			OnPropertyChanged("StageLayouts");
		}

		/// <summary>
		/// Any change inside a group's cues changes the flattened list, so StageLayouts is
		/// re-raised.
		/// </summary>
		private void Cues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("StageLayouts");
		}
	}
}
