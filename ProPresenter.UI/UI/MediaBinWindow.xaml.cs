/*
 * Shows the media library VM's playlists and their items in a window that hides instead of
 * closing, so the same instance and its state come back. Choosing a playlist in the tree or the
 * downloads list makes it the PlaylistVM's only selection. Item selection changes are folded into
 * SelectedPlaylistItems, which inspecting and dragging both work from. A press on an item arms
 * _dragStart, and a move past the system drag distance drags the selection out. Files picked in
 * the open dialog or dropped on the window go to ImportFilesCommand.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Pro.Common.FileSystem;
using Pro.UI.Utility;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The media bin: its playlists, folders and hot folders, and the items of the selected one; it hides on close.</summary>
    public partial class MediaBinWindow : Window
    {
        public MediaBinWindow(IMediaLibraryVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private IMediaLibraryVM VM => (IMediaLibraryVM)DataContext;

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Every activation invokes ActivateCommand.
            VM.ActivateCommand.Invoke();
        }

        /// <summary>
        /// The point, in ItemList coordinates, where a press on an item began; null when no drag is
        /// armed.
        /// </summary>
        private Point? _dragStart;

        private void OnPlaylistSelected(object sender, RoutedPropertyChangedEventArgs<object> e) => SelectPlaylist(e.NewValue);

        private void OnDownloadsSelected(object sender, SelectionChangedEventArgs e) => SelectPlaylist(((ListBox)sender).SelectedItem);

        private void SelectPlaylist(object selected)
        {
            // When the choice is not an IPlaylist<MediaCue>, the selection stays empty and
            // SelectedPlaylist keeps its old value.
            VM.PlaylistVM.SelectedPlaylists.Clear();
            if (selected is IPlaylist<MediaCue> playlist)
            {
                VM.PlaylistVM.SelectedPlaylists.Add(playlist);
                VM.PlaylistVM.SelectedPlaylist = playlist;
            }
        }

        private void OnItemsSelected(object sender, SelectionChangedEventArgs e)
        {
            MediaItemSelection.Update(VM.PlaylistVM.SelectedPlaylistItems, e);
        }

        /// <summary>Opens the media inspector on the selected items.</summary>
        private void OnInspect(object sender, RoutedEventArgs e) => MediaItemSelection.Inspect(VM.PlaylistVM.SelectedPlaylistItems);

        private void OnItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ContainerFromElement is null for a press on empty space, so only a press on an item
            // can start a drag.
            _dragStart = ItemsControl.ContainerFromElement(ItemList, e.OriginalSource as DependencyObject) != null ? e.GetPosition(ItemList) : (Point?)null;
        }

        /// <summary>Drags the selected items (MediaCue[]) to the props, the macros or another view.</summary>
        private void OnItemMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragStart == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var moved = e.GetPosition(ItemList) - _dragStart.Value;
            if (Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                // Cleared before DoDragDrop, which blocks until the drop ends, so the same press
                // cannot start a second drag.
                _dragStart = null;
                // The data is keyed by the MediaCue[] type and holds an array copy of the
                // selection.
                DragDrop.DoDragDrop(ItemList, new DataObject(typeof(MediaCue[]), VM.PlaylistVM.SelectedPlaylistItems.ToArray()), DragDropEffects.Copy);
            }
        }

        private void OnItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only the list's current SelectedItem is triggered, not the whole multiple selection.
            if (ItemList.SelectedItem is MediaCue cue)
            {
                VM.TriggerMediaItemCommand.Invoke(cue);
            }
        }

        private void OnImport(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Multiselect = true, Filter = FileFilters.VisualFilter };
            if (dialog.ShowDialog(this) == true)
            {
                VM.ImportFilesCommand.Invoke(dialog.FileNames);
            }
        }

        private void OnAddHotFolder(object sender, RoutedEventArgs e)
        {
            if (DialogHelper.SelectFolderPath(out var folder))
            {
                VM.AddHotFolderCommand.Invoke(folder);
            }
        }

        private void OnDeletePlaylist(object sender, RoutedEventArgs e) => VM.PlaylistVM.DeletePlaylistCommand.Invoke();

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Only file-drop data is imported; other formats, such as a MediaCue[] drag, are
            // ignored here.
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
            {
                VM.ImportFilesCommand.Invoke(files);
            }
        }
    }
}
