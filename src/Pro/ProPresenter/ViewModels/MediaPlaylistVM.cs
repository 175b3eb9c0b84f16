/*
 * Keeps track of which media playlist and which cues are selected, mirrors that selection into
 * App.Settings and the CoreManager, and applies layer, scaling, playback, looping and completion
 * settings to the selected cues. Selection flows both ways: setting SelectedPlaylist writes the
 * saved ID and the manager's ActiveVisualPlaylist, while the manager's ActiveVisualPlaylistChanged
 * event and the linked ActiveVisualPlaylist action set it back. RaiseLinkedValues is subscribed to
 * the manager, the settings and the selected video cue's Video and Transport objects, so the
 * properties linked in HookupLinkedProperties refresh when those sources change. Most commands
 * loop over SelectedPlaylistItems or SelectedPlaylists and then raise change notifications by hand
 * for the derived getters they affect.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.Common.Utility;
using Pro.DO.Triggering;
using Pro.DO.Triggering.CompletionTargets;
using Pro.ssAPI;
using Pro.UI.Components;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.MediaLibrary;
using ProPresenter.UI.ViewModels;

#endregion

namespace ProPresenter.ViewModels
{
    //-------------------------------------------------------------------------------------
    /// <summary>
    /// View model for the Media Playlist portion of the UI.
    /// </summary>
    public class MediaPlaylistVM : LinkedNotifyPropertyChangedBase, IMediaPlaylistVM
    {
        //---------------------------------------------------------------------------------
        #region Private vars...

        private readonly CoreManager _manager;

        /// <summary>
        /// Backing field for SelectedPlaylist. The setter's side effects run only for a
        /// VisualPlaylist.
        /// </summary>
        private IPlaylist<MediaCue> _selectedPlaylist;
        /// <summary>
        /// Backing field for SelectedPlaylistItem. Replacing it moves the RaiseLinkedValues
        /// subscriptions from the old cue to the new one.
        /// </summary>
        private MediaCue _selectedPlaylistItem;

        #endregion
        //---------------------------------------------------------------------------------
        #region Public: Properties...

        public IEnumerable<MediaCue> ActiveMediaItems => new[] { _manager.ActiveMediaBinBackground, _manager.ActiveLiveVideo };

        /// <summary>
        /// Refreshed through the link to CoreManager.MostRecentActiveMedia set up in
        /// HookupLinkedProperties.
        /// </summary>
        public MediaCue ActiveMediaItem => _manager.MostRecentActiveMedia;

        /// <summary>
        /// Multi-selection of playlists, separate from SelectedPlaylist. The delete, duplicate and
        /// hot-folder commands act on this collection, and its CollectionChanged handler refreshes
        /// HotFolderBehavior.
        /// </summary>
        public ObservableCollection<IPlaylist<MediaCue>> SelectedPlaylists { get; } = new ObservableCollection<IPlaylist<MediaCue>>();

        public VisualPlaylistCollection Playlists { get; }

        /// <summary>
        /// Builds a new two-element array on each read. SetSelectedPlaylist searches it when an ID
        /// is not found through PlaylistHelper.GetPlaylists.
        /// </summary>
        public IEnumerable<VisualPlaylist> DownloadLiveVideoPlaylists => new[] { Playlists.DownloadPlaylist, Playlists.LiveVideoPlaylist };

        public IPlaylist<MediaCue> SelectedPlaylist
        {
            get => _selectedPlaylist;
            // The last lambda returns true only for null or a VisualPlaylist. In the change
            // callback, only a VisualPlaylist persists its ID, becomes the manager's active
            // playlist, clears the search text and refreshes HotFolderBehavior.
            set =>
                SetValue(nameof(SelectedPlaylist), ref _selectedPlaylist, value,
                    (o, n) =>
                    {
                        if (n is VisualPlaylist playlist)
                        {
                            // SetDefaultSelection reads this saved ID when the view model is next
                            // constructed.
                            App.Settings.SelectedMediaPlaylist = playlist.ID;

                            // The manager can be null, so every use of it in this class is
                            // guarded. Setting it may raise ActiveVisualPlaylistChanged, whose
                            // handler assigns the same playlist back.
                            if (_manager != null)
                                _manager.ActiveVisualPlaylist = playlist;

                            SearchText = string.Empty;
                            OnPropertyChanged(nameof(HotFolderBehavior));
                        }
                    },
                    n => n == null || n is VisualPlaylist);
        }

        public ObservableCollection<MediaCue> SelectedPlaylistItems { get; } = new ObservableCollection<MediaCue>();

        public LiveVideoInputCollection AvailableVideoInputs => OutputVault.AvailableLiveVideoInputs;

        public MediaCue SelectedPlaylistItem
        {
            get => _selectedPlaylistItem;
            // Subscribing to the new cue's Video and Transport objects lets SoftLoop and
            // PlaybackBehaviorType changes reach RaiseLinkedValues, which refreshes
            // CuePlaybackBehavior through the link made in HookupLinkedProperties.
            set =>
                SetValue(
                    nameof(SelectedPlaylistItem),
                    ref _selectedPlaylistItem,
                    value,
                    (o, n) =>
                    {
                        // Unsubscribing from the previous cue stops its later changes from
                        // refreshing this view model and keeps handlers from piling up across
                        // selections.
                        if (o?.MediaAction.VideoMedia != null)
                        {
                            VideoMedia om = o.MediaAction.VideoMedia;
                            om.Video.PropertyChanged -= RaiseLinkedValues;
                            om.Transport.PropertyChanged -= RaiseLinkedValues;
                        }

                        if (n != null)
                        {
                            if (n.MediaAction?.VideoMedia != null)
                            {
                                VideoMedia nm = n.MediaAction.VideoMedia;
                                nm.Video.PropertyChanged += RaiseLinkedValues;
                                nm.Transport.PropertyChanged += RaiseLinkedValues;
                            }
                        }

                        // Each of these getters reads SelectedPlaylistItem, so each is raised
                        // whenever the selected item changes.
                        OnPropertyChanged(nameof(AvailableCompletionCues));
                        OnPropertyChanged(nameof(CueCompletionTargetType));
                        OnPropertyChanged(nameof(CueCompletionTargetCueID));
                        OnPropertyChanged(nameof(CuePlaybackBehavior));
                        OnPropertyChanged(nameof(SoftLoopTargetTime));
                    });
        }

        private string _searchText = string.Empty;
        public string SearchText
        {
            get => _searchText;
            set
            {
                // FilterItems receives the raw text. It is called on every set, even when the
                // value is unchanged, and it is skipped when the selected playlist is not a
                // VisualPlaylist.
                SetValue(nameof(SearchText), ref _searchText, value);
                (_selectedPlaylist as VisualPlaylist)?.FilterItems(value);
            }
        }

        /// <summary>
        /// Built by Except from the selected VisualPlaylist and SelectedPlaylistItem. It is null
        /// when the selected playlist is not a VisualPlaylist.
        /// </summary>
        public IEnumerable<MediaCue> AvailableCompletionCues => (SelectedPlaylist as VisualPlaylist)?.Except(SelectedPlaylistItem);

        /// <summary>
        /// Takes the last SmartPlaylist in the multi-selection. For example, with [smart A (X),
        /// plain B, smart C (Y)] selected, the result is Y. With no smart playlist selected, it
        /// falls back to the enum default.
        /// </summary>
        public ImportLayer HotFolderBehavior => SelectedPlaylists.OfType<SmartPlaylist>().LastOrDefault()?.Behavior ?? default;

        /// <summary>
        /// Returns the enum default when no item is selected.
        /// </summary>
        public CompletionTargetType CueCompletionTargetType => SelectedPlaylistItem?.CompletionTarget.Type ?? default;

        /// <summary>
        /// Returns Guid.Empty unless the selected cue's completion target is a CueTarget.
        /// </summary>
        public Guid CueCompletionTargetCueID => (SelectedPlaylistItem?.CompletionTarget as CueTarget)?.ID ?? Guid.Empty;

        /// <summary>
        /// Returns the enum default when the media does not implement ITransportMedia.
        /// </summary>
        public PlaybackBehaviorType CuePlaybackBehavior => (SelectedPlaylistItem?.MediaAction.Media as ITransportMedia)?.Transport.PlaybackBehaviorType ?? default;

        /// <summary>
        /// Returns TimeSlice.Zero when nothing is selected or the media does not implement
        /// IVideoMedia.
        /// </summary>
        public TimeSlice SoftLoopTargetTime => (SelectedPlaylistItem?.MediaAction.Media as IVideoMedia)?.Video.SoftLoopDuration ?? TimeSlice.Zero;

        #endregion
        //---------------------------------------------------------------------------------
        #region Public: Commands...

        public ICommand DeletePlaylistCommand => new RelayCommand(OnDeletePlaylistCommand);

        /// <summary>
        /// Each property read creates a new RelayCommand. This one can run only when at least one
        /// playlist is selected.
        /// </summary>
        public ICommand DuplicatePlaylistCommand => new RelayCommand(OnDuplicatePlaylistCommand, () => SelectedPlaylists.Any());

        public ICommand ShowInFileExplorerCommand => new RelayCommand(OnShowInFileExplorerCommand);

        public ICommand<TriggerLayer> SetMediaTargetLayerCommand => new RelayCommand<TriggerLayer>(OnSetMediaTargetLayerCommand);

        public ICommand<ScaleBehavior> SetMediaScaleBehaviorCommand => new RelayCommand<ScaleBehavior>(OnSetMediaScaleBehaviorCommand);

        /// <summary>
        /// This command and the other item-setting commands can run only while at least one cue is
        /// selected.
        /// </summary>
        public ICommand<PlaybackBehaviorType> SetPlaybackCommand => new RelayCommand<PlaybackBehaviorType>(OnSetPlaybackCommand, p => SelectedPlaylistItems.Any());

        public ICommand<TimeSlice?> SetSoftLoopDurationCommand => new RelayCommand<TimeSlice?>(OnSetSoftLoopDurationCommand, t => SelectedPlaylistItems.Any());

        public ICommand<EndBehaviorType> SetEndBehaviorTypeCommand => new RelayCommand<EndBehaviorType>(OnSetEndBehaviorTypeCommand, t => SelectedPlaylistItems.Any());

        public ICommand<ImportLayer> SetHotFolderBehaviorCommand => new RelayCommand<ImportLayer>(OnSetHotFolderBehaviorCommand);

        public ICommand<CompletionTargetType> SetCompletionTargetCommand => new RelayCommand<CompletionTargetType>(OnSetCompletionTargetCommand, c => SelectedPlaylistItems.Any());

        public ICommand<MediaCue> SetCompletionCueCommand => new RelayCommand<MediaCue>(OnSetCompletionCue, c => SelectedPlaylistItems.Any());

        /// <summary>
        /// Adding live video is possible only when the single selected playlist is a
        /// VisualPlaylist.
        /// </summary>
        public ICommand<LiveVideoInput> AddLiveVideoMediaCommand => new RelayCommand<LiveVideoInput>(OnAddLiveVideoMediaCommand, i => SelectedPlaylist != null && SelectedPlaylist is VisualPlaylist);

        /// <summary>
        /// Enabled only when exactly one SmartPlaylist is in the multi-selection, so the handler's
        /// FirstOrDefault is unambiguous.
        /// </summary>
        public ICommand OpenFileLocationCommand => new RelayCommand(OnOpenFileLocationCommandExecute, () => SelectedPlaylists.OfType<SmartPlaylist>().Count() == 1);

        #endregion
        //---------------------------------------------------------------------------------
        #region Constructors...

        public MediaPlaylistVM(CoreManager manager, VisualPlaylistCollection playlists = null)
        {
            _manager = manager;
            // Playlists has to be assigned before SetDefaultSelection, because that method
            // searches it.
            Playlists = playlists;
            SetDefaultSelection();
            HookupLinkedProperties();

            // When the playlists' location changes, the selection resets to the first playlist
            // and, when that is a VisualPlaylist, to its first cue.
            Playlists.LocationChanged += p =>
            {
                SelectedPlaylist = Playlists.FirstOrDefault();
                var spl = SelectedPlaylist as VisualPlaylist;

                if (spl != null)
                    SelectedPlaylistItem = spl.FirstOrDefault();
            };

            // Keeps the selection following playlist changes made through the manager.
            if (_manager != null)
                _manager.ActiveVisualPlaylistChanged += p => SelectedPlaylist = p;
        }

        #endregion
        //---------------------------------------------------------------------------------
        #region Private: Methods...

        private void SetDefaultSelection()
        {
            // Restores the saved playlist ID, falling back to the first playlist when the ID is
            // missing or unknown.
            SetSelectedPlaylist(App.Settings.SelectedMediaPlaylist);

            // Pushes the restored selection into the manager. If the selection is not a
            // VisualPlaylist, null is pushed.
            if (_manager != null)
                _manager.ActiveVisualPlaylist = SelectedPlaylist as VisualPlaylist;

            SelectedPlaylists.CollectionChanged += (s, e) => OnPropertyChanged(nameof(HotFolderBehavior));
        }

        private void HookupLinkedProperties()
        {
            // LinkProperties maps a source property name to the view model property that is raised
            // when RaiseLinkedValues receives that name.
            LinkProperties(nameof(CoreManager.MostRecentActiveMedia), nameof(ActiveMediaItem));
            LinkProperties(new[] { nameof(CoreManager.ActiveMediaBinBackground), nameof(CoreManager.ActiveLiveVideo) }, nameof(ActiveMediaItems));

            // These names come from the Video and Transport objects subscribed in the
            // SelectedPlaylistItem setter.
            LinkProperties(new[] { nameof(VideoProperties.SoftLoop), nameof(TransportProperties.PlaybackBehaviorType) }, nameof(CuePlaybackBehavior));

            // When the manager reports a new ActiveVisualPlaylist, the selection is looked up
            // again by that playlist's ID. A null playlist gives a null ID, which selects the
            // first playlist.
            LinkAction(nameof(CoreManager.ActiveVisualPlaylist), () => SetSelectedPlaylist(_manager.ActiveVisualPlaylist?.ID));

            if (_manager != null)
                _manager.PropertyChanged += RaiseLinkedValues;

            App.Settings.PropertyChanged += RaiseLinkedValues;
        }

        /// <summary>
        /// Null and empty IDs select the first playlist. Otherwise the search goes through
        /// PlaylistHelper.GetPlaylists, then the download and live-video playlists, and finally
        /// falls back to the first playlist. For example, an ID matching only LiveVideoPlaylist
        /// selects LiveVideoPlaylist.
        /// </summary>
        private void SetSelectedPlaylist(Guid? playlistID)
        {
            if (!playlistID.HasValue ||
                playlistID.Value == Guid.Empty)
            {
                SelectedPlaylist = Playlists.FirstOrDefault();
                return;
            }

            var playlist = PlaylistHelper.GetPlaylists(Playlists, p => p.ID == playlistID).FirstOrDefault();

            if (playlist == null)
                playlist = DownloadLiveVideoPlaylists.FirstOrDefault(p => p.ID == playlistID) ?? Playlists.FirstOrDefault();

            SelectedPlaylist = playlist;
        }

        private void OnDeletePlaylistCommand()
        {
            // Null entries are dropped and the result is copied to an array, so the loop does not
            // enumerate SelectedPlaylists while removals may change it.
            var selectedPlaylists = SelectedPlaylists.NonNull().ToArray();

            if (!selectedPlaylists.Any())
                return;

            // BeginCommit and EndCommit group every removal into a single undo step.
            Playlists.UndoStack.BeginCommit(TaggedUndoActionExtensions.ToAction(UndoActionTypes.Playlist_Edit));

            foreach (var playlist in selectedPlaylists)
            {
                // Top-level playlists are removed from the collection and children are removed
                // from their VisualGroupPlaylist parent. A playlist with any other kind of parent
                // is left in place.
                if (playlist.Parent == null)
                    Playlists.RemovePlaylist(playlist);
                else if (playlist.Parent is VisualGroupPlaylist vgp)
                    vgp.RemoveChild(playlist);
            }

            Playlists.UndoStack.EndCommit(null, null, true);
        }

        private void OnDuplicatePlaylistCommand()
        {
            PlaylistHelper.Duplicate(Playlists, SelectedPlaylists);
        }

        private void OnShowInFileExplorerCommand()
        {
            ProcessHelper.ShowFileInExplorer(SelectedPlaylistItem?.MediaAction?.VisualMedia?.SourceFile?.FullPath);
        }

        private void OnSetMediaTargetLayerCommand(TriggerLayer triggerLayer)
        {
            foreach (MediaCue mediaCue in SelectedPlaylistItems)
            {
                // The Audio layer is not applied to image or video cues. Every other layer is
                // applied to all selected cues.
                if (triggerLayer == TriggerLayer.Audio && (mediaCue.MediaAction.Media.MediaType == MediaType.Image || mediaCue.MediaAction.Media.MediaType == MediaType.Video))
                    continue;
                mediaCue.MediaAction.TriggerLayer = triggerLayer;
            }
        }

        private void OnSetMediaScaleBehaviorCommand(ScaleBehavior scaleBehavior)
        {
            SelectedPlaylistItems.ForEach(c =>
            {
                // Uses the visual media's drawing, or the live video's drawing when there is none.
                // Cues with neither are skipped.
                var drawing = c.MediaAction.VisualMedia?.Drawing ?? c.MediaAction.LiveVideo?.Drawing;

                if (drawing != null)
                    drawing.ScaleBehavior = scaleBehavior;
            });
        }

        private void OnSetPlaybackCommand(PlaybackBehaviorType playback)
        {
            TransportProperties transport = SelectedPlaylistItem?.MediaAction.VideoMedia?.Transport;
            // These values seed the loop dialog. With several cues selected it starts at zero time
            // and a count of 1; with one cue it uses that cue's current LoopTime and LoopCount. A
            // stored one-second time is shown as zero. For example, a single cue with LoopTime 1s
            // and LoopCount 3 gives time Zero and count 3.
            TimeSlice time = SelectedPlaylistItems.Count > 1 ? TimeSlice.Zero : transport?.LoopTime ?? TimeSlice.Zero;
            if (time == TimeSlice.FromSeconds(1)) time = TimeSlice.Zero;
            int count = SelectedPlaylistItems.Count > 1 ? 1 : transport?.LoopCount ?? 1;

            var loop = new PlaybackLoop { PlaybackBehavior = playback, PlaylbackTime = time, PlaylbackCount = count };

            // The dialog appears only for Loop and LoopTime. A null result or Cancel leaves every
            // cue unchanged.
            if (playback == PlaybackBehaviorType.Loop ||
                playback == PlaybackBehaviorType.LoopTime)
            {
                var dr = MessageDialogService.ShowDialog(string.Empty, loop, DefaultButtons.OK | DefaultButtons.Cancel, DefaultButtons.OK);

                if (dr == null || dr == DefaultButtons.Cancel)
                    return;
            }

            // Only video cues are changed. Loop stores the dialog's count and LoopTime stores its
            // time. SoftLoop is cleared on every video cue for any playback type.
            foreach (MediaCue cue in SelectedPlaylistItems.Where(c => c.MediaAction.Media.MediaType == MediaType.Video))
            {
                VideoMedia media = cue.MediaAction.VideoMedia;

                media.Transport.PlaybackBehaviorType = playback;

                if (playback == PlaybackBehaviorType.Loop)
                    media.Transport.LoopCount = loop.PlaylbackCount;
                else if (playback == PlaybackBehaviorType.LoopTime)
                    media.Transport.LoopTime = loop.PlaylbackTime;

                media.Video.SoftLoop = false;
            }

            OnPropertyChanged(nameof(CuePlaybackBehavior));
            OnPropertyChanged(nameof(SoftLoopTargetTime));
            OnPropertyChanged(nameof(CueCompletionTargetType));
            OnPropertyChanged(nameof(CueCompletionTargetCueID));
        }

        private void OnSetSoftLoopDurationCommand(TimeSlice? time)
        {
            foreach (MediaCue cue in SelectedPlaylistItems.Where(c => c.MediaAction.Media.MediaType == MediaType.Video))
            {
                VideoMedia media = cue.MediaAction.VideoMedia;

                // Soft looping switches playback back to Normal. A null time turns SoftLoop off
                // and stores a zero duration; for example, 5s gives SoftLoop true with a duration
                // of 5s.
                media.Transport.PlaybackBehaviorType = PlaybackBehaviorType.Normal;
                media.Video.SoftLoop = time != null;
                media.Video.SoftLoopDuration = time ?? TimeSlice.Zero;
            }

            OnPropertyChanged(nameof(CuePlaybackBehavior));
            OnPropertyChanged(nameof(SoftLoopTargetTime));
            OnPropertyChanged(nameof(CueCompletionTargetType));
            OnPropertyChanged(nameof(CueCompletionTargetCueID));
        }

        private void OnSetEndBehaviorTypeCommand(EndBehaviorType endBehavior)
        {
            // Cues whose media type is not Video are skipped.
            foreach (MediaCue cue in SelectedPlaylistItems.Where(c => c.MediaAction.Media.MediaType == MediaType.Video))
                cue.MediaAction.VideoMedia.Video.EndBehavior = endBehavior;
        }

        private void OnSetCompletionTargetCommand(CompletionTargetType completionTargetType)
        {
            // Each cue gets its own new target object. An unrecognized type throws on the first
            // cue, and with an empty selection nothing throws.
            foreach (MediaCue cue in SelectedPlaylistItems)
            {
                switch (completionTargetType)
                {
                case CompletionTargetType.NoTarget:
                    cue.CompletionTarget = new NoTarget();
                    break;
                case CompletionTargetType.NextCue:
                    cue.CompletionTarget = new NextTarget();
                    break;
                case CompletionTargetType.Random:
                    cue.CompletionTarget = new RandomTarget();
                    break;
                case CompletionTargetType.FirstCue:
                    cue.CompletionTarget = new FirstTarget();
                    break;
                case CompletionTargetType.SpecificCue:// Handled in SetCompletionCueCommand
                    break;
                default:
                    throw new NotSupportedException();
                }
            }

            OnPropertyChanged(nameof(CueCompletionTargetType));
            OnPropertyChanged(nameof(CueCompletionTargetCueID));
            OnPropertyChanged(nameof(CuePlaybackBehavior));
            OnPropertyChanged(nameof(SoftLoopTargetTime));
        }

        private void OnSetHotFolderBehaviorCommand(ImportLayer behavior)
        {
            // Sets the behavior on every SmartPlaylist in the multi-selection. Other playlist
            // types are ignored.
            SelectedPlaylists.OfType<SmartPlaylist>().ForEach(p => p.Behavior = behavior);
            OnPropertyChanged(nameof(HotFolderBehavior));
        }

        private void OnOpenFileLocationCommandExecute()
        {
            // The command's can-execute check requires exactly one SmartPlaylist, so this picks
            // that one.
            var playlist = SelectedPlaylists.OfType<SmartPlaylist>().FirstOrDefault();

            if (playlist != null)
                ProcessHelper.ShowFileInExplorer(playlist.TargetPath);
        }

        private void OnSetCompletionCue(MediaCue targetCue)
        {
            // Each selected cue gets a separate CueTarget that points at the same target cue.
            foreach (MediaCue cue in SelectedPlaylistItems)
                cue.CompletionTarget = new CueTarget(targetCue);

            OnPropertyChanged(nameof(CueCompletionTargetType));
            OnPropertyChanged(nameof(CueCompletionTargetCueID));
        }

        private void OnAddLiveVideoMediaCommand(LiveVideoInput input)
        {
            // The new cue wraps a live-video media bound to the chosen input and is named after
            // the input's LongName. It is dropped unless the selected playlist is a
            // VisualPlaylist.
            var cue = new MediaCue(new LiveVideoMedia { LiveVideo = { Input = input } })
            {
                MediaAction = { Name = input.LongName }
            };
            (SelectedPlaylist as VisualPlaylist)?.AddItem(cue);
        }

        #endregion
    }
}
