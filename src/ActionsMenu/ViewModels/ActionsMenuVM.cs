/*
 * A view model for an actions menu that adds, edits and removes actions on one or more selected
 * action repositories. SelectedItem is the primary repository that single-item queries read, and
 * SelectedItems is the full selection that multi-item operations walk. Computed properties decide
 * which menu entries are shown. NotifyPropertyChanges re-announces all of them whenever either
 * selection changes. Add commands send new actions through the injected add-action interactor,
 * directly or through the media strategy, and many then raise ShowActionDialog so the new action
 * can be edited. Collections not passed to the constructor fall back to the DataVault and
 * OutputVault instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.FileSystem;
using Pro.DO.Triggering;
using Pro.UI.Components;
using Pro.UI.Utility;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Audio;
using ProPresenter.DO.ClearGroups;
using ProPresenter.DO.Communication;
using ProPresenter.DO.Cues;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Media;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ActionsMenu;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public partial class ActionsMenuVM : LinkedNotifyPropertyChangedBase, IActionsMenuVM
	{
		/// <summary>
		/// Primary repository: edit, single-removal and media-presence queries read only this,
		/// while bulk add checks and removals use SelectedItems.
		/// </summary>
		private IActionRepository _selectedItem;
		/// <summary>
		/// Handles adding media from a file and converting media to a slide element. The default
		/// set in the constructor routes its new actions back through AddAction.
		/// </summary>
		private readonly IMediaStrategy _mediaStrategy;
		private readonly IAddActionInteractor _addActionInteractor;
		private VisualPlaylistCollection _visualPlaylists;
		private AudioPlaylistCollection _audioPlaylists;

		public IActionRepository SelectedItem
		{
			get => _selectedItem;
			// Passes NotifyPropertyChanges so every selection-derived menu property is
			// re-announced along with SelectedItem.
			set { SetValue(nameof(SelectedItem), ref _selectedItem, value, NotifyPropertyChanges); }
		}
		/// <summary>
		/// The constructor subscribes to this collection's changes, so adding or removing a
		/// selection also refreshes the derived menu properties.
		/// </summary>
		public ObservableCollection<IActionRepository> SelectedItems { get; } = new ObservableCollection<IActionRepository>();
		public AudienceLookCollection AudienceLooks { get; }
		public TimerCollection Timers { get; }
		public MessageCollection Messages { get; }
		public ImmutableObservableCollection<ArrangedCue> Props { get; }
		/// <summary>
		/// Recomputed on each read, and null when there is no visual playlist collection.
		/// </summary>
		public IEnumerable<IPlaylist<MediaCue>> MediaPlaylists => _visualPlaylists?.GetPlaylists<MediaCue>();
		public IEnumerable<IPlaylist<MediaCue>> AudioPlaylists => _audioPlaylists?.GetPlaylists<MediaCue>();
		public DeviceCollection Devices { get; }
		public AudioInputCollection AvailableAudioInputs { get; }
		public LiveVideoInputCollection AvailableVideoInputs { get; }
		public MacroCollection Macros { get; }
		public ClearGroupCollection ClearGroups { get; }
		
		#region Nested data for ActionsMenu

		/// <summary>
		/// EditableActions is re-enumerated for each Count. With two editable actions on
		/// SelectedItem, ShowMultiEditAction is true and ShowSingleEditAction is false. With none,
		/// both are false.
		/// </summary>
		public bool ShowMultiEditAction => EditableActions.Count() > 1;
		public bool ShowSingleEditAction => EditableActions.Count() == 1;
		/// <summary>
		/// Looks across all selected items and needs at least two of them. The single and multi
		/// remove flags below need exactly one selected item and count only SelectedItem's
		/// removable actions.
		/// </summary>
		public bool ShowRemoveAllActions => SelectedItems.Count > 1 && SelectedItems.SelectMany(a => a.Actions).Where(a => a.IsActionRemoveable()).Any();
		public bool ShowSingleRemoveAction => SelectedItems.Count == 1 && RemovableActions.Count() == 1;
		public bool ShowMultiRemoveAction => SelectedItems.Count == 1 && RemovableActions.Count() > 1;
		public bool ShowEditRemoveActionSeparator => ShowSingleEditAction || ShowMultiEditAction || ShowSingleRemoveAction || ShowMultiRemoveAction;

		public bool GraphicMediaActionPresent => GraphicMediaAction != null;
		public bool BackgroundGraphicMediaActionPresent => GraphicMediaAction != null && GraphicMediaAction.TriggerLayer == TriggerLayer.Background;
		public bool LiveVideoActionPresent => LiveVideoMediaAction != null;
		/// <summary>
		/// The cast to object makes this a plain reference null check, bypassing any overloaded
		/// equality operator.
		/// </summary>
		public bool MediaActionPresent => GraphicMediaActionPresent || LiveVideoActionPresent || (object)AudioMediaAction != null;
		/// <summary>
		/// Needs both the strategy's permission and a graphic media action on SelectedItem.
		/// </summary>
		public bool CanConvertMediaToSlideElement => _mediaStrategy.CanConvertMediaToSlideElement && SelectedItem?.Actions.FirstOrDefaultOf<MediaAction>(m => m.IsGraphicMedia) != null;

		/// <summary>
		/// Falls back to an empty sequence when nothing is selected, so the Count-based flags read
		/// 0 instead of failing.
		/// </summary>
		public IEnumerable<ActionBase> EditableActions => SelectedItem?.Actions.Where(a => a.IsActionEditable()) ?? Array.Empty<ActionBase>();
		public ActionBase SingleEditAction => EditableActions.FirstOrDefault();
		public IEnumerable<ActionBase> RemovableActions => SelectedItem?.Actions.Where(a => a.IsActionRemoveable()) ?? new ActionBase[0];
		public ActionBase SingleRemoveAction => RemovableActions?.FirstOrDefault();
		/// <summary>
		/// Distinct action types across every selected item. MultipleActions and MediaCue are
		/// excluded; media are offered per media type through RemovableMediaTypes instead.
		/// </summary>
		public IEnumerable<ActionType> RemovableActionTypes => SelectedItems.SelectMany(c => c.Actions).Select(a => a.ActionType).Where(a => a != ActionType.MultipleActions && a != ActionType.MediaCue).Distinct();
		public IEnumerable<MediaType> RemovableMediaTypes => SelectedItems.SelectMany(c => c.Actions).OfType<MediaAction>().Select(m => m.Media.MediaType).Distinct();

		#endregion

		/// <summary>
		/// Spans all selected items and wraps each media action in a new MediaCue on every read.
		/// </summary>
		public IEnumerable<MediaCue> SelectedMedia => SlideMediaActions.Select(c => new MediaCue(c));
		/// <summary>
		/// Defaults apply when SelectedItem has no matching action: Background for graphic media,
		/// TopmostLayer for live video.
		/// </summary>
		public TriggerLayer MediaTriggerLayer => GraphicMediaAction?.TriggerLayer ?? TriggerLayer.Background;
		public TriggerLayer LiveVideoTriggerLayer => LiveVideoMediaAction?.TriggerLayer ?? TriggerLayer.TopmostLayer;

		/// <summary>
		/// Each command getter builds a new RelayCommand instance on every access.
		/// </summary>
		public ICommand AddMediaActionCommand => new RelayCommand(OnAddMediaActionCommand);
		public ICommand<ClearType> AddClearActionCommand => new RelayCommand<ClearType>(OnAddClearCommand, CanAddClearAction);
		/// <summary>
		/// Most add commands follow one can-execute pattern. A null parameter, such as a parent
		/// menu entry, returns true. Otherwise SelectedItem.CanAddAction decides, and with no
		/// SelectedItem the result is false.
		/// </summary>
		public ICommand<AudienceLook> AddAudienceLookCommand => new RelayCommand<AudienceLook>(OnAddAudienceLookCommand, a => a == null || (SelectedItem?.CanAddAction(ActionType.AudioLook) ?? false));
		public ICommand AddStageLayoutActionCommand => new RelayCommand(OnAddStageLayoutActionCommand, () => SelectedItem?.CanAddAction(ActionType.StageLayout) ?? false);
		public ICommand<SlideDestinationType> AddSlideDestinationActionCommand => new RelayCommand<SlideDestinationType>(OnAddSlideDestinationActionCommand, t => SelectedItem?.CanAddAction(ActionType.SlideDestination) ?? false);
		public ICommand<TimerData> AddTimerActionCommand => new RelayCommand<TimerData>(OnAddTimerActionCommand, t => t == null || (SelectedItem?.CanAddAction(t) ?? false));
		public ICommand<Message> AddMessageActionCommand => new RelayCommand<Message>(OnAddMessageActionCommand, m => m == null || (SelectedItem?.CanAddAction(m) ?? false));
		public ICommand<ArrangedCue> AddPropActionCommand => new RelayCommand<ArrangedCue>(OnAddPropActionCommand, a => a == null || (SelectedItem?.CanAddAction(a) ?? false));
		/// <summary>
		/// Unlike the other add commands, a null playlist makes this command unavailable.
		/// </summary>
		public ICommand<IPlaylist<MediaCue>> AddPlaylistActionCommand => new RelayCommand<IPlaylist<MediaCue>>(OnAddPlaylistActionCommand, p => p != null && (SelectedItem?.CanAddAction(p) ?? false));
		/// <summary>
		/// Passes the current playlists and the matching collection's CreatePlaylist to
		/// AddPlaylistAction.
		/// </summary>
		public ICommand AddMediaPlaylistActionCommand => new RelayCommand(() => AddPlaylistAction(MediaPlaylists, _visualPlaylists.CreatePlaylist));
		public ICommand AddAudioPlaylistActionCommand => new RelayCommand(() => AddPlaylistAction(AudioPlaylists, _audioPlaylists.CreatePlaylist));
		public ICommand<MIDICommand> AddMIDIActionCommand => new RelayCommand<MIDICommand>(OnAddMIDIActionCommand);
		public ICommand<AudioInput> AddAudioInputActionCommand => new RelayCommand<AudioInput>(OnAddAudioInputActionCommand, a => a == null || (SelectedItem?.CanAddAction(a) ?? false));
		public ICommand<LiveVideoInput> AddVideoInputActionCommand => new RelayCommand<LiveVideoInput>(OnAddVideoInputActionCommand, i => i == null || (SelectedItem?.CanAddAction(i) ?? false));
		public ICommand<TriggerLayer> ChangeMediaCueBehaviorCommand => new RelayCommand<TriggerLayer>(OnChangeMediaCueBehaviorCommand);
		public ICommand<TriggerLayer> ChangeLiveVideoBehaviorCommand => new RelayCommand<TriggerLayer>(OnChangeLiveVideoBehaviorCommand);
		public ICommand<ActionBase> EditActionCommand => new RelayCommand<ActionBase>(OnEditActionCommand, a => a?.IsActionEditable() ?? false);
		public ICommand<ActionDataParameter> AssignActionDataCommand => new RelayCommand<ActionDataParameter>(OnAssignActionDataCommand, CanAssignActionData);
		public ICommand<ActionType> RemoveActionTypeCommand => new RelayCommand<ActionType>(OnRemoveActionTypeCommand);
		public ICommand<MediaType> RemoveMediaTypeCommand => new RelayCommand<MediaType>(OnRemoveMediaTypeCommand);
		public ICommand RemoveAllActionsCommand => new RelayCommand(OnRemoveAllActionsCommand);
		public ICommand<ActionBase> RemoveActionCommand => new RelayCommand<ActionBase>(OnRemoveActionCommand);
		public ICommand ConvertMediaCueCommand => new RelayCommand(OnConvertMediaCueCommand);
		public ICommand<ProPresenterMacro> AddMacroActionCommand => new RelayCommand<ProPresenterMacro>(OnAddMacroActionCommand, m => m == null || CanAddMacroAction(m));
		public ICommand<ClearGroup> AddClearGroupActionCommand => new RelayCommand<ClearGroup>(OnAddClearGroupActionCommand, c => c == null || (SelectedItem?.CanAddAction(c) ?? false));

		/// <summary>
		/// Covers every selected item. The three lookups below return only the first matching
		/// action on SelectedItem.
		/// </summary>
		private IEnumerable<MediaAction> SlideMediaActions => SelectedItems.SelectMany(s => s.Actions).OfType<MediaAction>();
		private MediaAction GraphicMediaAction => SelectedItem?.Actions.FirstOrDefaultOf<MediaAction>(m => m.IsGraphicMedia);
		private MediaAction LiveVideoMediaAction => SelectedItem?.Actions.FirstOrDefaultOf<MediaAction>(m => m.LiveVideo != null);
		private MediaAction AudioMediaAction => SelectedItem?.Actions.FirstOrDefaultOf<MediaAction>(m => m.AudioMedia != null);

		/// <summary>
		/// Receives the action, the primary item and a snapshot array of the whole selection.
		/// </summary>
		public event Action<ActionBase /*Action*/, IActionRepository /*ActionRepository*/, IEnumerable<IActionRepository> /*SelectedItems*/> ShowActionDialog;

		public ActionsMenuVM(AudienceLookCollection audienceLooks,
			DeviceCollection deviceCollection,
			IAddActionInteractor addActionInteractor,
			IMediaStrategy addMediaStategy = null,
			TimerCollection timers = null,
			MessageCollection messages = null,
			ImmutableObservableCollection<ArrangedCue> props = null,
			VisualPlaylistCollection visualPlaylists = null,
			AudioPlaylistCollection audioPlaylists = null,
			MacroCollection macros = null,
			AudioInputCollection audioInputs = null,
			LiveVideoInputCollection videoInputs = null,
			ClearGroupCollection clearGroups = null)
		{
			AudienceLooks = audienceLooks;
			Devices = deviceCollection;
			_addActionInteractor = addActionInteractor;
			// The default strategy is given AddAction as its callback, so media added by file also
			// pass through the interactor.
			_mediaStrategy = addMediaStategy ?? new MediaStrategy(a => AddAction(a));
			// Timers stays null when neither an argument nor a timer document is available.
			Timers = timers ?? DataVault.TimerDocument?.Timers;
			Messages = messages ?? DataVault.Messages;
			Props = props ?? DataVault.PropsPresentation?.DefaultArrangement.ArrangedCues;
			_visualPlaylists = visualPlaylists ?? DataVault.VisualPlaylistCollection;
			_audioPlaylists = audioPlaylists ?? DataVault.AudioPlaylistCollection;
			Macros = macros ?? DataVault.Macros;
			ClearGroups = clearGroups ?? DataVault.ClearGroups;
			AvailableAudioInputs = audioInputs ?? OutputVault.AvailableAudioInputs;
			AvailableVideoInputs = videoInputs ?? OutputVault.AvailableLiveVideoInputs;

			// Keeps the playlist menus current when their collections are modified.
			if (_visualPlaylists != null)
				_visualPlaylists.CollectionModified += p => OnPropertyChanged(nameof(MediaPlaylists));
			if (_audioPlaylists != null)
				_audioPlaylists.CollectionModified += p => OnPropertyChanged(nameof(AudioPlaylists));
			SelectedItems.CollectionChanged += (s, e) => NotifyPropertyChanges();
		}

		private void NotifyPropertyChanges()
		{
			// Every selection-derived property the view binds to must appear in this list, or its
			// menu entry will not refresh after a selection change.
			new[] { nameof(EditableActions), nameof(ShowSingleEditAction), nameof(ShowMultiEditAction), nameof(SingleEditAction), nameof(SingleRemoveAction), nameof(ShowRemoveAllActions),
				nameof(ShowSingleRemoveAction), nameof (ShowMultiRemoveAction), nameof(GraphicMediaActionPresent), nameof(BackgroundGraphicMediaActionPresent), nameof(LiveVideoActionPresent),
				nameof(MediaActionPresent), nameof(SelectedMedia), nameof(MediaTriggerLayer), nameof(LiveVideoTriggerLayer), nameof(RemovableActionTypes), nameof(RemovableMediaTypes),
				nameof(RemovableActions), nameof(CanConvertMediaToSlideElement), nameof(ShowEditRemoveActionSeparator)
			}.ForEach(OnPropertyChanged);
		}

		#region AddActions

		private void OnAddMediaActionCommand()
		{
			// Only adds an action when the user confirms a file in the dialog.
			if (DialogHelper.SelectFile(out var fileName, FileFilters.MediaFileFilter))
			{
				AddMediaAction(fileName);
			}
		}

		/// <summary>
		/// Adds a new MediaAction by the given file name.
		/// </summary>
		private void AddMediaAction(string fileName)
		{
			_mediaStrategy.AddMediaAction(fileName);
		}

		private void OnAddClearCommand(ClearType clearType) => AddAction(clearType.ToAction());
		/// <summary>
		/// Disabled only when every selected item already has a clear action of this type. If item
		/// A has it and item B lacks it, the command stays enabled. With an empty selection, All
		/// returns true, so the command is disabled.
		/// </summary>
		private bool CanAddClearAction(ClearType clearType) => !SelectedItems.All(s => s.Actions.AnyOf<ClearAction>(a => a.ClearType == clearType));

		private void OnAddStageLayoutActionCommand() => AddAndEditAction(new StageAction());

		private void OnAddSlideDestinationActionCommand(SlideDestinationType destinationType)
		{
			// SlideAdvancedRule has no target of its own. It is turned into a Presentation target,
			// and the new action is opened for editing, while other destination types are added
			// without the editor.
			bool isAdvancedRule = false;
			if (destinationType == SlideDestinationType.SlideAdvancedRule)
			{
				isAdvancedRule = true;
				destinationType = SlideDestinationType.Presentation;
			}

			var action = destinationType.ToProtoSlideTarget().ToAction();
			AddAction(isAdvancedRule, action);
		}

		private void OnAddTimerActionCommand(TimerData timer)
		{
			// A null timer means the first available timer is used.
			timer = timer ?? Timers.FirstOrDefault();
			AddAndEditAction(timer.ToAction());
		}

		private void OnAddPlaylistActionCommand(IPlaylist<MediaCue> playlist)
		{
			// Skips a null playlist, and any playlist whose conversion does not produce a
			// PlaylistAction.
			if (playlist?.ToAction() is PlaylistAction action)
			{
				AddAndEditAction(action);
			}
		}

		private void OnAddMIDIActionCommand(MIDICommand command)
		{
			// Requires a MIDI input device, and the action targets the first one found.
			if (!Devices.Any(d => d.Type == DeviceType.MIDIInput)) return;
			AddAndEditAction(new CommunicationAction
			{
				DeviceID = Devices.FirstOrDefault(d => d.Type == DeviceType.MIDIInput).ID,
				Command = command
			});
		}

		private void AddAction(bool edit, ActionBase action)
		{
			if (edit)
			{
				AddAndEditAction(action);
				return;
			}

			AddAction(action);
		}

		/// <summary>
		/// Returns the interactor's resulting action, which AddAndEditAction opens for editing in
		/// place of the instance that was passed in.
		/// </summary>
		private ActionBase AddAction(ActionBase action) => _addActionInteractor.Execute(action);

		private void AddAndEditAction(ActionBase action)
		{
			// Guards against converters that yield no action.
			if (action == null) return;
			var resultAction = AddAction(action);
			OnEditActionCommand(resultAction);
		}

		private void OnChangeMediaCueBehaviorCommand(TriggerLayer layer)
		{
			// Applies the layer to graphic media on every selected item, then re-announces
			// MediaTriggerLayer, which reads only SelectedItem.
			SlideMediaActions?.Where(m => m.IsGraphicMedia).ForEach(a => a.TriggerLayer = layer);
			OnPropertyChanged(nameof(MediaTriggerLayer));
		}

		private void OnChangeLiveVideoBehaviorCommand(TriggerLayer layer)
		{
			// Same as the graphic media case, but for actions carrying live video.
			SlideMediaActions?.Where(m => m.LiveVideo != null).ForEach(a => a.TriggerLayer = layer);
			OnPropertyChanged(nameof(LiveVideoTriggerLayer));
		}

		#endregion

		#region Remove Actions/Media

		/// <summary>
		/// The selection is copied into an array so the handler sees the selection as it was when
		/// the command ran.
		/// </summary>
		private void OnEditActionCommand(ActionBase action) => ShowActionDialog?.Invoke(action, SelectedItem, SelectedItems.ToArray());
		/// <summary>
		/// The action assigns the data and receives OnEditActionCommand as the callback to open the
		/// editor.
		/// </summary>
		private void OnAssignActionDataCommand(ActionDataParameter param) => param.Action.AssignData(param.Data, OnEditActionCommand);
		/// <summary>
		/// Unavailable when nothing is selected. Null parameter parts are passed on to
		/// CanAssignData.
		/// </summary>
		private bool CanAssignActionData(ActionDataParameter param) => SelectedItem?.CanAssignData(param?.Data, param?.Action) ?? false;
		private void OnRemoveActionTypeCommand(ActionType actionType) => RemoveActions(a => a.ActionType == actionType);
		private void OnRemoveMediaTypeCommand(MediaType mediaType) => RemoveActions(a => a is MediaAction m && m.Media.MediaType == mediaType);

		private void RemoveActions(Predicate<ActionBase> predicate)
		{
			foreach (var selection in SelectedItems)
			{
				// ToArray materializes the matches before removal, so the Actions sequence is not
				// changed while it is still being enumerated.
				var actionsToRemove = selection.Actions.Where(a => predicate.Invoke(a)).ToArray();
				selection.RemoveActions(actionsToRemove);
			}
		}

		private void OnRemoveAllActionsCommand()
		{
			foreach (var selection in SelectedItems)
			{
				// Copies all actions first for the same reason, then removes every action from
				// each selected item.
				selection.RemoveActions(selection.Actions.ToArray());
			}
		}

		/// <summary>
		/// Unlike the bulk removals, this acts only on the primary SelectedItem.
		/// </summary>
		private void OnRemoveActionCommand(ActionBase action) => SelectedItem.RemoveAction(action);

		private void OnConvertMediaCueCommand() => _mediaStrategy.ConvertMediaToSlideElement();

		#endregion

		private bool CanAddMacroAction(ProPresenterMacro macro)
		{
			// When the selected item is not a macro, CanAddAction alone decides. When it is a
			// macro, it cannot add itself: with macro X selected, offering X returns false.
			if (!(SelectedItem is ProPresenterMacro currentMacro))
					return SelectedItem?.CanAddAction(macro) ?? false;

			return currentMacro != macro && SelectedItem.CanAddAction(macro);
		}
	}
}
