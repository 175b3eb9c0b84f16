/*
 * Copies the WPF selections of libraries, playlists and items into ILibraryVM's selection
 * collections and runs its select commands. It triggers media items on double-click and forwards
 * file drops on Planning Center items to the PCO live VM's link command. Each handler clears the
 * VM's collection and refills it from the control, so the VM mirrors the control's selection after
 * every change.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pro.Common.Utility;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.PresentationView;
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

        /// <summary>The colours the item menu offers a header.</summary>
        public static ColorPair[] HeaderColors { get; } = new[] { Colors.Gray, Colors.Red, Colors.Orange, Colors.Gold, Colors.Green, Colors.DodgerBlue, Colors.Purple }
            .Select(c => new ColorPair(null, c)).ToArray();

        /// <summary>
        /// This is null when DataContext is not an ILibraryVM, and each handler guards against that
        /// before using it.
        /// </summary>
        private ILibraryVM ViewModel => DataContext as ILibraryVM;

        /// <summary>Files dropped on a Planning Center item link to it.</summary>
        private void OnItemDrop(object sender, DragEventArgs e)
        {
            // The link command comes from the main layout VM kept in the cue list's Tag, not from
            // this panel's DataContext.
            var command = (CueList.Tag as IMainLayoutVM)?.PCOLiveVM?.LinkDropFilesCommand;
            if (!(((FrameworkElement)sender).DataContext is PCOCueBase cue) || !(e.Data.GetData(DataFormats.FileDrop) is string[] files) || command == null)
            {
                return;
            }
            var parameters = new LinkCommandParameters(cue, files.Select(f => new FileInfo(f)));
            // When the command refuses the drop, e.Handled stays false and the event keeps
            // routing.
            if (command.CanExecute(parameters))
            {
                command.Execute(parameters);
                e.Handled = true;
            }
        }

        /// <summary>A double-click on a media or audio item triggers it (the item handles the click, so no input binding of the list sees it).</summary>
        private void OnCueDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (CueList.SelectedItem is MediaCue cue)
            {
                ViewModel?.TriggerMediaItemCommand.Execute(cue);
            }
        }

        private void OnLibrarySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }
            ViewModel.SelectedLibraries.Clear();
            LibraryList.SelectedItems.Cast<Library>().ToList().ForEach(ViewModel.SelectedLibraries.Add);
            // With several libraries selected, all of them go into SelectedLibraries, but only
            // SelectedItem (the first selected) is passed to SelectLibraryCommand.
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
            // A folder becomes the selected playlist but is not opened with SelectPlaylistCommand.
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
            // SelectedCue becomes null when nothing is selected.
            ViewModel.SelectedCue = CueList.SelectedItem as ProPresenterCue;
        }
    }
}
