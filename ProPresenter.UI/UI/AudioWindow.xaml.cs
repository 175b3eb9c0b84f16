/*
 * Code-behind for the audio bin that forwards UI events to the IAudioLibraryVM the constructor
 * sets as DataContext. Tree selection rewrites the view model's selected playlists. List selection
 * and double-clicks act on tracks. Drops become a DropAudioFilesCommandParameter for the drop
 * command. TrackAt walks up the visual tree from an event's source to find the MediaCue of the row
 * it hit.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Pro.Common.Components;
using Pro.UI.Utility;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.AudioLibrary;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>
    /// The audio bin: playlists and folders on the left, the selected playlist's tracks on the right.
    /// Double-click plays a track; drop files (or a link, fetched first) to add tracks.
    /// </summary>
    public partial class AudioWindow : Window
    {
        public AudioWindow(IAudioLibraryVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        /// <summary>
        /// DataContext is cast on each use, so every handler needs it to stay an IAudioLibraryVM.
        /// </summary>
        private IAudioLibraryVM ViewModel => (IAudioLibraryVM)DataContext;

        /// <summary>Hides instead of closing: the opener keeps the window and shows it again.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void OnGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ViewModel.GotFocusCommand.Invoke();
        }

        private void OnPlaylistSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var playlists = ViewModel.PlaylistVM.SelectedPlaylists;
            // The selection is cleared first so it holds at most the node just selected. Selecting
            // a folder or nothing leaves it empty.
            playlists.Clear();
            if (e.NewValue is IPlaylist<MediaCue> playlist)
            {
                playlists.Add(playlist);
                // Only audio playlists go to the select command; other playlists stay in the
                // selection without it.
                if (playlist is AudioPlaylist)
                {
                    ViewModel.PlaylistVM.SelectPlaylistCommand.Invoke(playlist);
                }
            }
        }

        private void OnTracksSelected(object sender, SelectionChangedEventArgs e)
        {
            MediaItemSelection.Update(ViewModel.PlaylistVM.SelectedPlaylistItems, e);
        }

        /// <summary>Opens the media inspector on the selected tracks.</summary>
        private void OnInspect(object sender, RoutedEventArgs e) => MediaItemSelection.Inspect(ViewModel.PlaylistVM.SelectedPlaylistItems);

        private void OnTrackDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click off a track row, or on a track the command refuses, does nothing.
            if (TrackAt(e.OriginalSource) is MediaCue cue && ViewModel.TriggerMediaItemCommand.CanExecute(cue))
            {
                ViewModel.TriggerMediaItemCommand.Execute(cue);
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            var target = TrackAt(e.OriginalSource);
            // This is null when the selected node isn't an audio playlist; the drop index is then
            // -1 as well.
            var playlist = ViewModel.PlaylistVM.SelectedPlaylist as AudioPlaylist;
            var parameter = new DropAudioFilesCommandParameter
            {
                TargetPlaylist = playlist,
                DropIndex = target != null && playlist != null ? playlist.IndexOf(target) : -1
            };
            // Dropped files take priority over text. Text counts only when it parses as an
            // absolute URI, which is wrapped as a remote file for the media assets folder.
            // Anything else ends the drop without running the command.
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
            {
                parameter.Filenames = files;
            }
            else if (Uri.TryCreate(e.Data.GetData(DataFormats.UnicodeText) as string, UriKind.Absolute, out var uri))
            {
                parameter.RemoteFile = new RemoteFile(uri, CommonPaths.MediaAssets);
            }
            else
            {
                return;
            }
            ViewModel.DropAudioFilesCommand.Execute(parameter);
        }

        private static MediaCue TrackAt(object source)
        {
            // Climbs from the hit element through its visual parents. The first ListViewItem found
            // decides, so a row whose DataContext isn't a MediaCue yields null.
            for (var element = source as DependencyObject; element != null; element = VisualTreeHelper.GetParent(element))
            {
                if (element is ListViewItem item)
                {
                    return item.DataContext as MediaCue;
                }
            }
            return null;
        }
    }
}
