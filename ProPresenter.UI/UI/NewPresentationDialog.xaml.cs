/*
 * Offers libraries, templates and playlists for a new presentation and forwards each choice to the
 * VM. The window hides instead of closing. Fill reloads the lists from DataVault and the VM each
 * time visibility changes, so they match the current data.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pro.Common.Mathematics;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The new-presentation dialog, bound to the library's new-presentation VM; it hides on close.</summary>
    public partial class NewPresentationDialog : Window
    {
        public NewPresentationDialog(INewPresentationVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // The VM closes the dialog by raising CloseDialog, which only hides it.
            viewModel.CloseDialog += Hide;
            // Runs when the window is shown and when it is hidden.
            IsVisibleChanged += (s, e) => Fill();
        }

        private INewPresentationVM ViewModel => (INewPresentationVM)DataContext;

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void Fill()
        {
            LibraryBox.ItemsSource = DataVault.LibraryCollection;
            LibraryBox.SelectedItem = ViewModel.SelectedLibrary;
            // Each theme is enumerated for its slides, so the box lists the slides of all themes
            // together.
            TemplateBox.ItemsSource = DataVault.Themes.SelectMany(t => t).ToList();
            // Uses the VM's playlists when they are set, otherwise the library playlists.
            PlaylistBox.ItemsSource = PlaylistHelper.GetPlaylists(ViewModel.Playlists ?? DataVault.LibraryPlaylistCollection).ToList();
            PlaylistBox.SelectedItem = ViewModel.SelectedPlaylist;
        }

        private void OnLibraryChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.SelectLibraryCommand.Execute(LibraryBox.SelectedItem as Library);
        }

        private void OnPlaylistChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.SelectPlaylistCommand.Execute(PlaylistBox.SelectedItem as IPlaylist<ProPresenterCue>);
        }

        private void OnCreate(object sender, RoutedEventArgs e)
        {
            // Size changes only when both boxes parse in the current culture; for example, 1920
            // and abc leave the old size in place.
            if (double.TryParse(WidthBox.Text, out var width) && double.TryParse(HeightBox.Text, out var height))
            {
                ViewModel.Size = new Vector2<double>(width, height);
            }
            // Submits only when the VM allows it; otherwise the dialog stays open.
            if (ViewModel.SubmitCommand.CanExecute(null))
            {
                ViewModel.SubmitCommand.Execute(null);
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Hide();
        }
    }
}
