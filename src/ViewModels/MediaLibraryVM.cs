/*
 * Drives the media bin. A MediaPlaylistVM owns the playlist list and its selection; this class
 * follows SelectedPlaylist and keeps one shown playlist whose changes re-raise Items. Commands
 * trigger a bin item, step backgrounds through the CoreManager, add playlists, folders and hot
 * folders, and import dropped files. Each drop's additions are bracketed by one undo commit on the
 * target playlist, and a playlist is created and selected first when none is shown. The two events
 * hand a chosen live-video input, and the playlists' undo stack, to listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    /// <summary>The media bin: its playlists (MediaPlaylistVM), the items of the selected one, import, and triggering.</summary>
    public class MediaLibraryVM : LinkedNotifyPropertyChangedBase, IMediaLibraryVM
    {
        private readonly CoreManager _manager;
        private readonly MediaPlaylistVM _playlistVM;
        /// <summary>
        /// The selected playlist cast to VisualPlaylist; it is null when nothing is selected or the
        /// selection is of another type.
        /// </summary>
        private VisualPlaylist _shownPlaylist;

        public MediaLibraryVM(CoreManager manager, ssAPIOutput outputController)
        {
            _manager = manager;
            _playlistVM = new MediaPlaylistVM(manager, DataVault.VisualPlaylistCollection);
            _playlistVM.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(MediaPlaylistVM.SelectedPlaylist))
                {
                    ShowPlaylist(_playlistVM.SelectedPlaylist as VisualPlaylist);
                }
            };
            // Shows the selection that already existed at construction, which raised no change
            // event.
            ShowPlaylist(_playlistVM.SelectedPlaylist as VisualPlaylist);
        }

        /// <summary>Raised with the input whose settings the user wants to see.</summary>
        public event Action<LiveVideoInput> OpenLiveVideoSetup;

        /// <summary>Raised with the media playlists' undo stack when the bin becomes the active panel.</summary>
        public event Action<UndoStack> StackChanged;

        public IMediaPlaylistVM PlaylistVM => _playlistVM;

        /// <summary>The items the bin shows: those of the selected playlist that match the search.</summary>
        public IEnumerable<MediaCue> Items => _shownPlaylist?.FilteredItems ?? Enumerable.Empty<MediaCue>();

        /// <summary>
        /// Triggers with the shown playlist as context; the command is disabled for a null item.
        /// </summary>
        public ICommand<MediaCue> TriggerMediaItemCommand => new RelayCommand<MediaCue>(c => _manager.TriggerMedia(c, _shownPlaylist), c => c != null);

        /// <summary>
        /// The argument is the step: +1 goes to the next background and -1 to the previous one.
        /// </summary>
        public ICommand TriggerNextBackgroundCommand => new RelayCommand(() => _manager.TriggerNextBackground(1));

        public ICommand TriggerPreviousBackgroundCommand => new RelayCommand(() => _manager.TriggerNextBackground(-1));

        public ICommand<string[]> ImportFilesCommand => new RelayCommand<string[]>(OnImportFiles, f => f != null);

        public ICommand AddPlaylistCommand => new RelayCommand(() => _playlistVM.SelectedPlaylist = _playlistVM.Playlists.CreatePlaylist());

        public ICommand AddFolderCommand => new RelayCommand(() => _playlistVM.Playlists.AddNewVisualGroupPlaylist());

        /// <summary>
        /// The new smart playlist becomes the selection; a null or empty folder path disables the
        /// command.
        /// </summary>
        public ICommand<string> AddHotFolderCommand => new RelayCommand<string>(f => _playlistVM.SelectedPlaylist = _playlistVM.Playlists.AddSmartPlaylist(f), f => !string.IsNullOrEmpty(f));

        public ICommand<LiveVideoInput> OpenLiveVideoSetupCommand => new RelayCommand<LiveVideoInput>(i => OpenLiveVideoSetup?.Invoke(i));

        public ICommand ActivateCommand => new RelayCommand(() => StackChanged?.Invoke(_playlistVM.Playlists.UndoStack));

        /// <summary>Adds the media files to the selected playlist (a new one when none is), copied into the media folder first when media is managed.</summary>
        private void OnImportFiles(string[] files)
        {
            // Captured once so that the import callbacks add to the playlist targeted when the
            // drop was made.
            var playlist = _shownPlaylist;
            if (playlist == null)
            {
                // Setting the selection runs the PropertyChanged handler and so ShowPlaylist,
                // which is why _shownPlaylist is read again on the next line.
                _playlistVM.SelectedPlaylist = _playlistVM.Playlists.CreatePlaylist();
                playlist = _shownPlaylist;
            }
            var managed = DO.Preferences.Advanced.Settings.ManageMediaAutomatically;
            // Files of unknown media type are dropped. Each request's callback builds the cue from
            // newPath. TargetFolder is the media assets folder only when media is managed, and
            // null otherwise.
            var requests = files.Where(f => MediaHelper.GetMediaType(f) != MediaType.Unknown)
                .Select(f => new FileImportRequest(f, (oldPath, newPath) => playlist.AddItem(CreateCue(newPath))) { TargetFolder = managed ? CommonPaths.MediaAssets : null })
                .ToList();
            // A null UndoStack skips the grouping; otherwise the items added during StartImport
            // are committed as one Playlist_Edit step.
            playlist.UndoStack?.BeginCommit(TaggedUndoActionExtensions.ToAction(UndoActionTypes.Playlist_Edit));
            new ImportProcess(requests).StartImport();
            playlist.UndoStack?.EndCommit(null, null, true);
        }

        /// <summary>A bin item for the file, its metadata read by the media engine, with the Import tab's defaults.</summary>
        private static MediaCue CreateCue(string path)
        {
            // Metadata is loaded only for visual or audio media; any other media kind is wrapped
            // as it is.
            var media = MediaHelper.CreateEmptyMedia(path);
            if (media is VisualMedia visual)
            {
                visual.LoadMetadata(path);
            }
            else if (media is AudioMedia audio)
            {
                audio.LoadMetadata(path);
            }
            var cue = new MediaCue(media);
            // The Import preferences are applied to the cue's action, and their result becomes the
            // cue's completion target.
            cue.CompletionTarget = DO.Preferences.Import.Settings.ApplyTo(cue.MediaAction);
            return cue;
        }

        private void ShowPlaylist(VisualPlaylist playlist)
        {
            // Detaches from the previously shown playlist, so that its changes stop re-raising
            // Items.
            if (_shownPlaylist != null)
            {
                _shownPlaylist.CollectionChanged -= OnPlaylistChanged;
                _shownPlaylist.PropertyChanged -= OnPlaylistChanged;
            }
            _shownPlaylist = playlist;
            if (playlist != null)
            {
                playlist.CollectionChanged += OnPlaylistChanged;
                playlist.PropertyChanged += OnPlaylistChanged;
            }
            OnPropertyChanged(nameof(Items));
        }

        /// <summary>
        /// Both the collection and property events land here, because either can change
        /// FilteredItems, for example a new search.
        /// </summary>
        private void OnPlaylistChanged(object sender, EventArgs e) => OnPropertyChanged(nameof(Items));
    }
}
