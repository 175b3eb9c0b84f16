/*
 * Exposes the audio bin to its views. It holds the playlist view model, the active playlist and
 * track, and a dictionary of active tracks to a bool. It adds playback state, sorting, shuffle and
 * transition duration. Commands add, drop, remove, trigger and sort tracks, create playlists and
 * group folders, set audio type and behaviour, and show files in the file explorer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.AudioLibrary;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The audio bin: its playlists, the playing tracks and what each track does.</summary>
    public partial interface IAudioLibraryVM : INotifyPropertyChanged
    {
        event Action<UndoStack> StackChanged;

        IAudioPlaylistVM PlaylistVM { get; }

        AudioPlaylist ActiveAudioPlaylist { get; }

        MediaCue ActiveAudioItem { get; }

        ObservableDictionary<MediaCue, bool> ActiveAudioItems { get; }

        bool IsPlaying { get; }

        AudioBehaviorType SelectedAudioBehaviorType { get; }

        /// <summary>
        /// The values offered for SortType; SortAudioItemsCommand takes one of the same
        /// AudioSortType values.
        /// </summary>
        IEnumerable<AudioSortType> SortTypeValues { get; }

        AudioSortType SortType { get; set; }

        TimeSlice TransitionDuration { get; set; }

        bool IsShuffle { get; set; }

        bool RenameNextItem { get; set; }

        ICommand AddAudioItemCommand { get; }

        ICommand NewGroupFolderCommand { get; }

        ICommand NewPlaylistCommand { get; }

        ICommand<AudioType> SetAudioTypeCommand { get; }

        ICommand RemoveSelectedPlaylistItemsCommand { get; }

        ICommand GotFocusCommand { get; }

        ICommand ShowInFileExplorerCommand { get; }

        ICommand<DropAudioFilesCommandParameter> DropAudioFilesCommand { get; }

        /// <summary>
        /// Takes the media cue to trigger as its parameter.
        /// </summary>
        ICommand<MediaCue> TriggerMediaItemCommand { get; }

        ICommand<AudioSortType> SortAudioItemsCommand { get; }

        ICommand<AudioBehaviorType> UpdateAudioBehaviorCommand { get; }
    }
}
