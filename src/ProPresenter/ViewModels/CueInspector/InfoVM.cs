/*
 * Presents the media details of one selected media cue for an inspector panel: name, file path,
 * type, duration, frame size, frame rate and, for live video, the input and its colour. Setting
 * ActiveMediaCue moves PropertyChanged subscriptions from the old cue's action, media, source
 * file, transport and live video objects to the new cue's, then raises change notices for every
 * displayed property. Commands let the user rename the action, reveal the file, pick a replacement
 * file, set the current frame through the media control view model, or ask a listener to open
 * input setup.
 */
using Microsoft.Win32;
using Pro.Common.Components;
using Pro.Common.FileSystem;
using Pro.Common.Mathematics;
using Pro.Common.Time;
using Pro.Common.Utility;
using Pro.DO.Storage;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.UI.ViewModels.CueInspector;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ProPresenter.ViewModels.CueInspector
{
	public class InfoVM : LinkedNotifyPropertyChangedBase, IInfoVM
	{
		private CoreManager _manager;
		private MediaCue _activeMediaCue;
		private ProPresenter.UI.ViewModels.CueInspector.ICIMediaControlVM _ciMediaControlVM;
		public MediaCue ActiveMediaCue {
			get {
				return _activeMediaCue;
			}
			set {
				// OnActiveMediaCueChanged is passed to SetValue as the callback that receives the
				// old and new cue, which is where subscriptions are rewired.
				SetValue<MediaCue>("ActiveMediaCue", ref _activeMediaCue, value, OnActiveMediaCueChanged, null, false);
			}
		}
		private MediaAction MediaAction => ActiveMediaCue?.MediaAction;
		/// <summary>
		/// Null unless the action's media is an ILiveVideoMedia, so VideoInput and DisplayColor
		/// read and write nothing for other media.
		/// </summary>
		private ILiveVideoMedia LiveVideoMedia => MediaAction?.Media as ILiveVideoMedia;

		public MediaBase Media => MediaAction?.Media;

		/// <summary>
		/// Reports Image when there is no media.
		/// </summary>
		public MediaType MediaType => Media?.MediaType ?? MediaType.Image;

		public string FilePath => Media?.SourceFile.FullPath ?? string.Empty;

		public string Name {
			get {
				return MediaAction?.Name;
			}
			set {
				if (MediaAction != null) {
					MediaAction.Name = value;
				}
			}
		}

		/// <summary>
		/// Removes every dot and upper-cases the extension, e.g. ".mp4" becomes "MP4"; empty when
		/// there is no media.
		/// </summary>
		public string FileType => Media?.SourceFile.Extension.Replace(".", string.Empty).ToUpperInvariant() ?? string.Empty;

		public TimeSlice Duration => MediaAction?.MediaDuration ?? TimeSlice.Zero;

		public Vector2<int> Size => Media?.Metadata?.Size ?? Vector2<int>.Zero;

		public double FPS => Media?.Metadata?.FPS ?? 0;

		public LiveVideoInputCollection AvailableVideoInputs => OutputVault.AvailableLiveVideoInputs;

		public LiveVideoInput VideoInput {
			get {
				return LiveVideoMedia?.LiveVideo.Input;
			}
			set {
				if (LiveVideoMedia != null) {
					LiveVideoMedia.LiveVideo.Input = value;
				}
			}
		}

		public Color DisplayColor {
			get {
				return LiveVideoMedia?.LiveVideo.Input?.DisplayColor ?? Colors.Transparent;
			}
			set {
				// Writes only when both live video media and an input exist; otherwise the value
				// is dropped.
				if (LiveVideoMedia != null && LiveVideoMedia.LiveVideo.Input != null) {
					LiveVideoMedia.LiveVideo.Input.DisplayColor = value;
				}
			}
		}

		/// <summary>
		/// Each get of these command properties builds a new RelayCommand; rename can run only
		/// while a cue is active.
		/// </summary>
		public ICommand<string> RenameMediaCommand => new RelayCommand<string>((string n) => {
			Name = n;
		}, (string n) => _activeMediaCue != null);

		/// <summary>
		/// Can run only when media exists and its source file reports IsValid, so the string cast
		/// and explorer call only see a present file.
		/// </summary>
		public ICommand ShowFileCommand => new RelayCommand(delegate {
			ProcessHelper.ShowFileInExplorer((string)Media.SourceFile);
		}, () => Media != null && Media.SourceFile.IsValid);

		public ICommand UpdateMediaCommand => new RelayCommand(OnUpdateMediaCommand);

		public ICommand SetToCurrentFrameCommand => new RelayCommand(OnSetToCurrentFrameCommand);

		public ICommand OpenVideoInputSetupCommand => new RelayCommand(OnOpenVideoInputSetupCommand);

		/// <summary>
		/// Raised with the active cue's live video input, which may be null; the subscriber decides
		/// how to show the setup.
		/// </summary>
		public event Action<LiveVideoInput> OpenVideoInputSetup;

		/// <summary>
		/// The link calls pair property names raised by the subscribed source objects with this
		/// view model's property names or with NotifyProperties; RaiseLinkedValues is the handler
		/// attached to those sources in OnActiveMediaCueChanged.
		/// </summary>
		public InfoVM(CoreManager manager, ProPresenter.UI.ViewModels.CueInspector.ICIMediaControlVM ciMediaControlVM) {
			_manager = manager;
			_ciMediaControlVM = ciMediaControlVM;
			base.LinkProperties("Name", "Name");
			base.LinkProperties("Input", "VideoInput");
			base.LinkProperties("DisplayColor", "DisplayColor");
			base.LinkAction(new string[2]
			{
				"Metadata",
				"InOutDuration"
			}, NotifyProperties);
			base.LinkAction("MediaType", NotifyProperties);
			base.LinkAction(new string[2]
			{
				"SourceFile",
				"FullPath"
			}, NotifyProperties);
		}

		/// <summary>
		/// Attached to the live video's VideoInputChanged so that swapping inputs refreshes every
		/// displayed value.
		/// </summary>
		private void LiveVideo_VideoInputChanged(LiveVideoInput oldInput, LiveVideoInput newInput)
		{
			NotifyProperties();
		}

		private void OnUpdateMediaCommand()
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			// Picks the dialog filter from the current media type; any type other than image,
			// video or audio throws before the dialog opens. Needs an active cue with media.
			switch (_activeMediaCue.MediaAction.Media.MediaType)
			{
			case MediaType.Image:
				openFileDialog.Filter = FileFilters.ImageFilter;
				break;
			case MediaType.Video:
				openFileDialog.Filter = FileFilters.VideoFilter;
				break;
			case MediaType.Audio:
				openFileDialog.Filter = FileFilters.AudioFilter;
				break;
			default:
				throw new Exception("Can't update media for this type");
			}
			// ShowDialog returns a nullable bool; null or false counts as a cancel and nothing
			// changes.
			if (openFileDialog.ShowDialog() ?? false)
			{
				// Handlers are attached before UpdateSource so that a load result raised during
				// that call is still caught; each handler removes both, making the pair one-shot
				// per chosen file.
				_activeMediaCue.MediaAction.Media.MetadataLoadSuccessful += Media_MetadataLoadSuccessful;
				_activeMediaCue.MediaAction.Media.MetadataLoadFailed += Media_MetadataLoadFailed;
				_activeMediaCue.MediaAction.Media.UpdateSource((RelativePath)openFileDialog.FileName, true);
			}
		}

		private void Media_MetadataLoadFailed(MediaBase media)
		{
			media.MetadataLoadSuccessful -= Media_MetadataLoadSuccessful;
			media.MetadataLoadFailed -= Media_MetadataLoadFailed;
		}

		private void Media_MetadataLoadSuccessful(MediaBase media)
		{
			media.MetadataLoadSuccessful -= Media_MetadataLoadSuccessful;
			media.MetadataLoadFailed -= Media_MetadataLoadFailed;
			// On success the action is renamed to the new file's name and handed to the manager's
			// InspectAction.
			_activeMediaCue.MediaAction.Name = media.SourceFile.Filename;
			_manager.InspectAction(_activeMediaCue.MediaAction);
		}

		private void OnSetToCurrentFrameCommand()
		{
			// Does nothing if no media control view model was supplied.
			_ciMediaControlVM?.SetToCurrentFrame();
		}

		private void OnOpenVideoInputSetupCommand()
		{
			this.OpenVideoInputSetup?.Invoke(ActiveMediaCue?.LiveVideoInput);
		}

		/// <summary>
		/// Raises change notices for all ten displayed properties at once, since one source change
		/// may affect several derived values.
		/// </summary>
		private void NotifyProperties()
		{
			base.OnPropertyChanged("Media");
			base.OnPropertyChanged("MediaType");
			base.OnPropertyChanged("FilePath");
			base.OnPropertyChanged("Name");
			base.OnPropertyChanged("FileType");
			base.OnPropertyChanged("Duration");
			base.OnPropertyChanged("Size");
			base.OnPropertyChanged("FPS");
			base.OnPropertyChanged("VideoInput");
			base.OnPropertyChanged("DisplayColor");
		}

		/// <summary>
		/// Removal from the old cue mirrors the additions to the new one; a handler left attached
		/// would keep the old cue's objects raising changes on this view model.
		/// </summary>
		private void OnActiveMediaCueChanged(MediaCue o, MediaCue n)
		{
			if (o != null) {
				if (o.MediaAction != null) {
					o.MediaAction.PropertyChanged -= base.RaiseLinkedValues;
				}
				if (o.MediaAction.LiveVideo != null) {
					o.MediaAction.LiveVideo.PropertyChanged -= base.RaiseLinkedValues;
					o.MediaAction.LiveVideo.LiveVideo.PropertyChanged -= base.RaiseLinkedValues;
					o.MediaAction.LiveVideo.LiveVideo.VideoInputChanged -= LiveVideo_VideoInputChanged;
					if (o.MediaAction.LiveVideo.LiveVideo.Input != null) {
						o.MediaAction.LiveVideo.LiveVideo.Input.PropertyChanged -= base.RaiseLinkedValues;
					}
				}
				if (o.MediaAction.Media != null) {
					o.MediaAction.Media.PropertyChanged -= base.RaiseLinkedValues;
					if (o.MediaAction.Media.SourceFile != null) {
						o.MediaAction.Media.SourceFile.PropertyChanged -= base.RaiseLinkedValues;
					}
				}
				// Transport media carry an extra Transport object whose changes are also
				// forwarded.
				if (o.MediaAction.Media is ITransportMedia) {
					((ITransportMedia)o.MediaAction.Media).Transport.PropertyChanged -= base.RaiseLinkedValues;
				}
			}
			if (n != null) {
				if (n.MediaAction != null) {
					n.MediaAction.PropertyChanged += base.RaiseLinkedValues;
				}
				if (n.MediaAction.LiveVideo != null) {
					n.MediaAction.LiveVideo.PropertyChanged += base.RaiseLinkedValues;
					n.MediaAction.LiveVideo.LiveVideo.PropertyChanged += base.RaiseLinkedValues;
					n.MediaAction.LiveVideo.LiveVideo.VideoInputChanged += LiveVideo_VideoInputChanged;
					if (n.MediaAction.LiveVideo.LiveVideo.Input != null) {
						n.MediaAction.LiveVideo.LiveVideo.Input.PropertyChanged += base.RaiseLinkedValues;
					}
				}
				if (n.MediaAction.Media != null) {
					n.MediaAction.Media.PropertyChanged += base.RaiseLinkedValues;
					if (n.MediaAction.Media.SourceFile != null) {
						n.MediaAction.Media.SourceFile.PropertyChanged += base.RaiseLinkedValues;
					}
				}
				if (n.MediaAction.Media is ITransportMedia) {
					((ITransportMedia)n.MediaAction.Media).Transport.PropertyChanged += base.RaiseLinkedValues;
				}
			}
			// Raised even when the new cue is null, so bindings fall back to the empty defaults
			// such as an empty path, zero duration and Transparent colour.
			NotifyProperties();
		}
	}
}
