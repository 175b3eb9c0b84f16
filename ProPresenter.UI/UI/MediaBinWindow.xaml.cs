using System;
using System.ComponentModel;
using System.Windows;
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
            VM.ActivateCommand.Invoke();
        }

        private void OnPlaylistSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            VM.PlaylistVM.SelectedPlaylists.Clear();
            if (e.NewValue is IPlaylist<MediaCue> playlist)
            {
                VM.PlaylistVM.SelectedPlaylists.Add(playlist);
                VM.PlaylistVM.SelectedPlaylist = playlist;
            }
        }

        private void OnItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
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
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
            {
                VM.ImportFilesCommand.Invoke(files);
            }
        }
    }
}
