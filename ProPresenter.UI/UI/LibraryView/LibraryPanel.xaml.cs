using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.LibraryView
{
    /// <summary>The library panel of the main window: libraries, playlists and the items of the one selected; bound to ILibraryVM.</summary>
    public partial class LibraryPanel : UserControl
    {
        public LibraryPanel()
        {
            InitializeComponent();
        }

        private ILibraryVM ViewModel => DataContext as ILibraryVM;

        private void OnLibrarySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }
            ViewModel.SelectedLibraries.Clear();
            LibraryList.SelectedItems.Cast<Library>().ToList().ForEach(ViewModel.SelectedLibraries.Add);
            if (LibraryList.SelectedItem is Library library)
            {
                ViewModel.SelectLibraryCommand.Execute(library);
            }
        }

        private void OnPlaylistSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel == null || !(e.NewValue is IPlaylist<ProPresenterCue> playlist))
            {
                return;
            }
            ViewModel.SelectedPlaylists.Clear();
            ViewModel.SelectedPlaylists.Add(playlist);
            if (playlist.Type != PlaylistType.Folder)
            {
                ViewModel.SelectPlaylistCommand.Execute(playlist);
            }
        }

        private void OnCueSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }
            ViewModel.SelectedCues.Clear();
            CueList.SelectedItems.Cast<ProPresenterCue>().ToList().ForEach(ViewModel.SelectedCues.Add);
        }
    }
}
