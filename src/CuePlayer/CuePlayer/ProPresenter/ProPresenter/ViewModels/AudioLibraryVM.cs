using Pro.Common.Attributes;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using Pro.Common.Time;
using Pro.Common.Utility;
using Pro.DO.Triggering;
using Pro.DO.Triggering.CompletionTargets;
using Pro.Editor.Stage;
using Pro.Localization;
using Pro.UI;
using Pro.UI.Components;
using Pro.UI.Components.Reversibility;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.AudioLibrary;
using ProPresenter.UI.ViewModels;
using ProPresenterCore.ProCore.Interop;
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Cue = Pro.DO.Triggering.Cue;
using ssAPI = Pro.ssAPI;

namespace ProPresenter.ViewModels
{
    /// <summary>
    /// Class AudioLibraryVM.
    /// </summary>
    /// <seealso cref="Pro.Common.Components.LinkedNotifyPropertyChangedBase" />
    /// <seealso cref="ProPresenter.UI.ViewModels.IAudioLibraryVM" />
    public partial class AudioLibraryVM : LinkedNotifyPropertyChangedBase, IAudioLibraryVM
    {
        private readonly CoreManager _manager;
        private readonly ITriggering _service;

        private readonly AudioPlaylistCollection _audioPlaylists;

        /// <summary>
        /// Gets the active audio playlist.
        /// </summary>
        /// <value>The active audio playlist.</value>
        public AudioPlaylist ActiveAudioPlaylist => _manager.ActiveAudioPlaylist;

        /// <summary>
        /// Gets the audio sort type values.
        /// </summary>
        public IEnumerable<AudioSortType> SortTypeValues => Enum.GetValues(typeof(AudioSortType)).Cast<AudioSortType>();

        /// <summary>
        /// The playlist VM
        /// </summary>
        public IAudioPlaylistVM PlaylistVM { get; }

        /// <summary>
        /// Gets the active audio item.
        /// </summary>
        public MediaCue ActiveAudioItem => _manager.ActiveAudio;
        /// <summary>
        /// Gets the active audio items.
        /// </summary>
        public ObservableDictionary<MediaCue, bool> ActiveAudioItems { get; }

        /// <summary>
        /// Gets the type of the selected behavior.
        /// </summary>
        /// <value>The type of the selected behavior.</value>
        public AudioBehaviorType SelectedAudioBehaviorType
        {
            get
            {
                var playlistItem = PlaylistVM.SelectedPlaylistItem;
                // Resolves to PlayNext whenever the completion target is Next, whatever the
                // transport says. It resolves to PlayThrough only for PlayThru with no completion
                // target. Every other combination resolves to PlayOver, including having no
                // selected item.
                return playlistItem?.CompletionTarget.Type == CompletionTargetType.Next ? AudioBehaviorType.PlayNext :
                    (playlistItem?.MediaAction.AudioMedia.Transport.PlaybackBehaviorType == ssAPI.PlaybackBehaviorType.PlayThru 
                    && playlistItem?.CompletionTarget.Type == CompletionTargetType.None ? AudioBehaviorType.PlayThrough :
                    (playlistItem?.MediaAction.AudioMedia.Transport.PlaybackBehaviorType == ssAPI.PlaybackBehaviorType.SetMark && playlistItem?.CompletionTarget.Type == CompletionTargetType.None ? AudioBehaviorType.PlayOver : AudioBehaviorType.PlayOver));
            }
        }

        /// <summary>
        /// Gets or sets the type of the sort.
        /// </summary>
        /// <value>The type of the sort.</value>
        public AudioSortType SortType
        {
            get => App.Settings.AudioSortType;
            set
            {
                // Persisted first, so the linked SortType notification and the getter already
                // report the new value while the playlist is resorted.
                App.Settings.AudioSortType = value;

                //Sort the playlist
                SelectedAudioPlaylist?.SortAudioPlaylistItems(value, true);

                //Set the undo stack
                ActivateAudioPlaylistUndoStack();
            }
        }
        /// <summary>
        /// Gets the selected audio playlist.
        /// </summary>
        /// <value>The selected audio playlist.</value>
        private AudioPlaylist SelectedAudioPlaylist => PlaylistVM.SelectedPlaylist as AudioPlaylist;

        /// <summary>
        /// Gets or sets the transition duration.
        /// </summary>
        /// <value>The transition duration.</value>
        public TimeSlice TransitionDuration
        {
            get => App.Settings.AudioFadeInOutDuration;
            set
            {
                App.Settings.AudioFadeInOutDuration = value;
                // Settings only persist the value. The live transition on the manager has to be
                // updated as well for the change to take effect now.
                _manager.AudioTransition.Duration = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is shuffle playlist.
        /// </summary>
        /// <value><c>true</c> if this instance is shuffle playlist; otherwise, <c>false</c>.</value>
        public bool IsShuffle
        {
            get => App.Settings.ShuffleEnabled;
            set => App.Settings.ShuffleEnabled = value;
        }

        private bool _isPlaying;
        /// <summary>
        /// Gets a value indicating whether this instance is play audio.
        /// </summary>
        /// <value><c>true</c> if this instance is play audio; otherwise, <c>false</c>.</value>
        public bool IsPlaying
        {
            get => _isPlaying;
            private set => SetValue(ref _isPlaying, value);
        }

        private bool _renameNextItem;
        /// <summary>
        /// Gets or sets a value indicating whether [rename next item].
        /// </summary>
        /// <value><c>true</c> if [rename next item]; otherwise, <c>false</c>.</value>
        public bool RenameNextItem
        {
            get => _renameNextItem;
            set => SetValue(ref _renameNextItem, value);
        }

        /// <summary>
        /// Gets the add audio item command.
        /// </summary>
        /// <value>The add audio item command.</value>
        public ICommand AddAudioItemCommand => new RelayCommand(OnAddAudioItemCommand);
        
        /// <summary>
        /// Gets the new playlist folder command.
        /// </summary>
        /// <value>The new playlist folder command.</value>
        public ICommand NewGroupFolderCommand => new RelayCommand(OnNewGroupFolderCommand);
        
        /// <summary>
        /// Gets the new playlist command.
        /// </summary>
        /// <value>The new playlist command.</value>
        public ICommand NewPlaylistCommand => new RelayCommand(OnNewPlaylistCommand);

        /// <summary>
        /// Gets the set audio type command.
        /// </summary>
        /// <value>The set audio type command.</value>
        public ICommand<AudioType> SetAudioTypeCommand => new RelayCommand<AudioType>(OnSetAudioTypeCommand);

        /// <summary>
        /// Gets the remove selected playlist items command.
        /// </summary>
        /// <value>The remove selected playlist items command.</value>
        public ICommand RemoveSelectedPlaylistItemsCommand => new RelayCommand(OnRemoveAudioItemCommand,
            () => SelectedAudioPlaylist != null && PlaylistVM.SelectedPlaylistItems.Any());
        
        /// <summary>
        /// Gets the got focus command.
        /// </summary>
        /// <value>The got focus command.</value>
        public ICommand GotFocusCommand => new RelayCommand(ActivateAudioPlaylistUndoStack);

        /// <summary>
        /// Gets the show in file explorer command.
        /// </summary>
        /// <value>The show in file explorer command.</value>
        public ICommand ShowInFileExplorerCommand => new RelayCommand(OnShowInFileExplorerCommand);

        /// <summary>
        /// Gets the drop audio files command.
        /// </summary>
        /// <value>The drop audio files command.</value>
        public ICommand<DropAudioFilesCommandParameter> DropAudioFilesCommand => new RelayCommand<DropAudioFilesCommandParameter>(OnDropAudioFilesCommand);

        /// <summary>
        /// Gets the trigger media item command.
        /// </summary>
        /// <value>The trigger media item command.</value>
        public ICommand<MediaCue> TriggerMediaItemCommand => new RelayCommand<MediaCue>(TriggerAudio, c => c != null && c.MediaAction.Media.MediaType == MediaType.Audio);

        /// <summary>
        /// Gets the sort audio items command.
        /// </summary>
        /// <value>The sort audio items command.</value>
        public ICommand<AudioSortType> SortAudioItemsCommand => new RelayCommand<AudioSortType>((a) => SortType = a, (a) => SelectedAudioPlaylist != null);

        /// <summary>
        /// Gets the update behavior command.
        /// </summary>
        public ICommand<AudioBehaviorType> UpdateAudioBehaviorCommand => new RelayCommand<AudioBehaviorType>(OnUpdateBehaviorCommand, b => PlaylistVM.SelectedPlaylistItem != null);

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioLibraryVM"/> class.
        /// </summary>
        public AudioLibraryVM(CoreManager manager)
        {
            ActiveAudioItems = new ObservableDictionary<MediaCue, bool>();

            _manager = manager;

            // Triggers issued here are tagged with the ClientOutput source.
            _service = new TriggerService(_manager, TriggerSource.ClientOutput);
            _manager.TransportStatusChanged += Coremanager_TransportStatusChanged;
            _manager.ActiveAudioItems.CollectionChanged += ActiveAudioItems_CollectionChanged;
            _manager.PropertyChanged += RaiseLinkedValues;

            _audioPlaylists = DataVault.AudioPlaylistCollection;

            HookupLinkedProperties();

            PlaylistVM = new AudioPlaylistVM(manager);

            //Hook up the listeners
            App.Settings.PropertyChanged += RaiseLinkedValues;
            PlaylistVM.PropertyChanged += RaiseLinkedValues;
            PlaylistVM.SelectedPlaylistItems.CollectionChanged += SelectedPlaylistItems_CollectionChanged;
        }
        /// <summary>
        /// Occurs when [stack changed].
        /// </summary>
        public event Action<UndoStack> StackChanged;

        private void Coremanager_TransportStatusChanged(ResourceAddress address, ProTransportStatus transportStatus)
        {
            // IsPlaying follows only the MediaAudio layer. Audio2 updates just the per-item flags
            // below.
            if (address.Layer == ProLayerIndex.MediaAudio)
                IsPlaying = transportStatus.IsPlaying;

            if (address.Layer != ProLayerIndex.Audio2 && address.Layer != ProLayerIndex.MediaAudio)
                return;

            // Per-item flags are only updated when something is already tracked, audio is active
            // and an audio playlist is selected.
            if (!ActiveAudioItems.Any() || ActiveAudioItem == null || SelectedAudioPlaylist == null)
                return;

            // On the MediaAudio layer the entry is matched by the active audio's MediaAction ID.
            // On Audio2 the address slot is compared directly against each cue's MediaAction ID.
            var kvp = ActiveAudioItems.FirstOrDefault(kvp => kvp.Key.MediaAction.ID == (address.Layer == ProLayerIndex.MediaAudio ? ActiveAudioItem.MediaAction.ID : address.Slot));

            // Only cues in the currently selected playlist get their playing flag updated.
            if (!SelectedAudioPlaylist.Contains(kvp.Key))
                return;

            if (ActiveAudioItems.ContainsKey(kvp.Key))
                ActiveAudioItems[kvp.Key] = transportStatus.IsPlaying;
            else
                ActiveAudioItems.Add(kvp.Key, transportStatus.IsPlaying);
        }

        private void SelectedPlaylistItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handlers move with the selection so that SelectedAudioBehaviorType refreshes when a
            // selected cue's CompletionTarget changes. Deselected cues stop notifying.
            e.OldItems?.OfType<MediaCue>().ForEach(m => m.PropertyChanged -= AudioMediaCuePropertyChanged);
            e.NewItems?.OfType<MediaCue>().ForEach(m => m.PropertyChanged += AudioMediaCuePropertyChanged);
        }

        private void AudioMediaCuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Cue.CompletionTarget))
                OnPropertyChanged(nameof(SelectedAudioBehaviorType));
        }

        private void HookupLinkedProperties()
        {
            // Each pair re-raises the second name when a source raises the first. nameof yields
            // only the last member name, so any linked source raising that name triggers it.
            LinkProperties(nameof(App.Settings.AudioSortType), nameof(SortType));
            LinkProperties(nameof(App.Settings.AudioFadeInOutDuration), nameof(TransitionDuration));
            LinkProperties(nameof(App.Settings.ShuffleEnabled), nameof(IsShuffle));
            LinkProperties(nameof(PlaylistVM.SelectedPlaylistItem), nameof(SelectedAudioBehaviorType));
            LinkProperties(nameof(_manager.ActiveAudio), nameof(ActiveAudioItem));
            LinkProperties(nameof(_manager.ActiveAudioPlaylist), nameof(ActiveAudioPlaylist));
        }

        private void OnSetAudioTypeCommand(AudioType type)
        {
            PlaylistVM.SelectedPlaylistItems.ForEach(a => a.MediaAction.AudioMedia.AudioType = type);
        }

        private void OnNewPlaylistCommand()
        {
            // Set before adding, so the flag is already true when the new, unnamed playlist
            // appears.
            RenameNextItem = true;
            _audioPlaylists.AddNewPlaylist("", FindCurrentGroup(),FindInsertIndex());
            ActivateAudioPlaylistUndoStack();
        }
        
        private void OnNewGroupFolderCommand()
        {
            RenameNextItem = true;
            _audioPlaylists.AddNewGroupPlaylist(FindCurrentGroup(), FindInsertIndex());
            ActivateAudioPlaylistUndoStack();
        }

        /// <summary>
        /// Returns the selected group itself, or the group containing the selected playlist. It
        /// returns null for a top-level playlist or an empty selection.
        /// </summary>
        private AudioGroupPlaylist FindCurrentGroup()
        {
            var i = PlaylistVM.SelectedPlaylists.FirstOrDefault();

            var parent = i as AudioGroupPlaylist; // index is a group?

            if (i is not AudioGroupPlaylist)
                parent = i?.Parent as AudioGroupPlaylist;

            return parent;
        }

        /// <summary>
        /// Returns -1 when a group is selected. Otherwise it returns the slot after the selected
        /// playlist, or the collection count (append) when nothing is selected.
        /// </summary>
        private int FindInsertIndex()
        {
            var i = PlaylistVM.SelectedPlaylists.FirstOrDefault();

            if (i != null) // has selection
            {
                if (i.Type != PlaylistType.Group)
                {
                    if (i.Parent != null)
                    {
                        // Position just after the selection inside its group: index 2 gives 3. A
                        // parent that is not an AudioGroupPlaylist gives -2 + 1 = -1, the same
                        // value as a selected group.
                        return ((i.Parent as AudioGroupPlaylist)?.IndexOf(i) ?? -2) + 1;
                    }
                    // Top-level playlist: the slot after it in PlaylistVM.Playlists. A playlist
                    // not found there gives -1 + 1 = 0.
                    return PlaylistVM.Playlists.IndexOf(i) + 1;
                }
                return -1;
            }
            return _audioPlaylists.Count;
        }

        /// <summary>
        /// Called when [add audio item command].
        /// </summary>
        private void OnAddAudioItemCommand()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = FileFilters.AudioFilter,
                Multiselect = true
            };

            //If a group is selected
            if (SelectedAudioPlaylist != null && SelectedAudioPlaylist.Type == PlaylistType.Group)
                return;

            // ShowDialog returns bool?; null and false are both treated as cancel.
            if (!(dialog.ShowDialog() ?? false))
                return;

            var playlist = _audioPlaylists.GetTargetPlaylist<AudioPlaylist>(SelectedAudioPlaylist); // playlist to add files to

            // Failures are logged and not rethrown. The undo stack is only activated after a
            // successful add.
            try
            {
                playlist.AddAudioFiles(dialog.FileNames);
                ActivateAudioPlaylistUndoStack();
            }
            catch (Exception e)
            {
                Log.Error("Error Adding Files in Audio Bin :" + e);
            }
        }

        /// <summary>
        /// Called when [remove audio item command].
        /// </summary>
        private void OnRemoveAudioItemCommand()
        {
            var keepFiles = MessageDialogService.ShowDialog<DeleteMediaOptionButtons>(LocalizedStrings.Get("MEDIA_BIN_DELETE_MEDIA_ALERT_message"),
                LocalizedStrings.Get("MEDIA_BIN_DELETE_MEDIA_ALERT_info"),
                DeleteMediaOptionButtons.KeepCounterparts | DeleteMediaOptionButtons.DeleteCounterparts | DeleteMediaOptionButtons.Cancel,
                DeleteMediaOptionButtons.DeleteCounterparts);

            // A closed dialog (null) or Cancel aborts without removing anything.
            if (keepFiles == null || keepFiles == DeleteMediaOptionButtons.Cancel)
                return;

            // KeepCounterparts removes the items but leaves their files in place.
            var deleteFile = keepFiles == DeleteMediaOptionButtons.DeleteCounterparts;

            // Computed before removal because indices shift afterwards. The result is one above
            // the first selected item: selected items at 3 and 5 give 2. A first item at 0 gives
            // -1, which ElementAtOrDefault turns into null, so the first remaining item is used.
            // Min throws on an empty selection, which the command's CanExecute rules out.
            var index = PlaylistVM.SelectedPlaylistItems.Min(c => SelectedAudioPlaylist.IndexOf(c)) - 1;

            //Remove them
            SelectedAudioPlaylist.RemoveAudioItems(PlaylistVM.SelectedPlaylistItems.ToArray(), deleteFile);

            var item = SelectedAudioPlaylist.ElementAtOrDefault(index) ?? SelectedAudioPlaylist.FirstOrDefault();

            // The selection collapses to the single neighbouring item, or to nothing if the
            // playlist is now empty.
            PlaylistVM.SelectedPlaylistItems.Clear();

            if (item != null)
            {
                PlaylistVM.SelectedPlaylistItems.Add(item);
                PlaylistVM.SelectedPlaylistItem = item;
            }

            // The undo stack is activated only when files were deleted.
            if (deleteFile)
                ActivateAudioPlaylistUndoStack();
        }

        private void ActivateAudioPlaylistUndoStack()
        {
            // Hands listeners the audio playlist collection's undo stack so that undo targets it.
            StackChanged?.Invoke(_audioPlaylists?.UndoStack);
        }

        /// <summary>
        /// Called when [show in file explorer command].
        /// </summary>
        private void OnShowInFileExplorerCommand()
        {
            // Acts only when the whole chain exists and the source file reports valid.
            if (PlaylistVM.SelectedPlaylistItem?.MediaAction?.AudioMedia.SourceFile?.IsValid == true)
                ProcessHelper.ShowFileInExplorer(PlaylistVM.SelectedPlaylistItem?.MediaAction?.AudioMedia.SourceFile.FullPath);
        }

        /// <summary>
        /// Called when [drop audio files command].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OnDropAudioFilesCommand(DropAudioFilesCommandParameter parameter)
        {
            var targetPlaylist = _audioPlaylists.GetTargetPlaylist<AudioPlaylist>(parameter.TargetPlaylist);

            if (parameter.RemoteFile != null)
            {
                // The remote file is inserted only once its download callback runs, as a single
                // file at the drop index.
                parameter.RemoteFile.DownloadFile(f => targetPlaylist.InsertAudioFiles(new string[] { f.FullName }, parameter.DropIndex));
            }
            else
                targetPlaylist.InsertAudioFiles(parameter.Filenames.ToArray(), parameter.DropIndex);
        }

        private void TriggerAudio(MediaCue mediaCue)
        {
            // Validity is refreshed right before the check, so a source file that has gone missing
            // or come back since the last check is detected.
            mediaCue.MediaAction.Media?.UpdateValidity();

            // Missing or invalid media is silently not triggered.
            if (!(mediaCue.MediaAction.Media?.IsValid ?? false))
                return;

            // The selected playlist is passed as-is and is null when the selection is not an
            // AudioPlaylist.
            _service.TriggerAudio(mediaCue, PlaylistVM.SelectedPlaylist as AudioPlaylist);
        }

        private void OnUpdateBehaviorCommand(AudioBehaviorType behavior)
        {
            switch (behavior)
            {
                case AudioBehaviorType.PlayOver:
                    PlaylistVM.SelectedPlaylistItems.ForEach(p => p.MediaAction.AudioMedia.Transport.PlaybackBehaviorType = ssAPI.PlaybackBehaviorType.SetMark);
                    // Each behavior sets both the transport mode and the completion target, giving
                    // the pairs the getter maps back: SetMark+None, PlayThru+None and
                    // SetMark+Next.
                    PlaylistVM.SelectedPlaylistItems.ForEach(p => p.CompletionTarget = new NoTarget());
                    break;
                case AudioBehaviorType.PlayThrough:
                    PlaylistVM.SelectedPlaylistItems.ForEach(p => p.MediaAction.AudioMedia.Transport.PlaybackBehaviorType = ssAPI.PlaybackBehaviorType.PlayThru);
                    PlaylistVM.SelectedPlaylistItems.ForEach(p => p.CompletionTarget = new NoTarget());
                    break;
                case AudioBehaviorType.PlayNext:
                    PlaylistVM.SelectedPlaylistItems.ForEach(p => p.MediaAction.AudioMedia.Transport.PlaybackBehaviorType = ssAPI.PlaybackBehaviorType.SetMark);
                    PlaylistVM.SelectedPlaylistItems.ForEach(p => p.CompletionTarget = new NextTarget());
                    break;
                default:
                    // Any value outside the three handled behaviors throws.
                    throw new NotSupportedException("This behavior type can't be set");
            }

            // Raised explicitly because only CompletionTarget changes are observed per cue.
            // PlayOver and PlayThrough differ only in PlaybackBehaviorType, so switching between
            // them would otherwise not refresh the getter.
            OnPropertyChanged(nameof(SelectedAudioBehaviorType));
        }
    }
}
