/*
 * Declares the new-presentation dialog's values and commands. SelectedLibrary and Playlists are
 * read-only, while SelectedPlaylist is settable and also has SelectPlaylistCommand, which takes an
 * IPlaylist<ProPresenterCue>. SubmitCommand takes no parameter, and CloseDialog is an Action event
 * carrying no data.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Pro.Common.Mathematics;
using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The new-presentation dialog: name, template, size, library and playlist.</summary>
    public interface INewPresentationVM : INotifyPropertyChanged
    {
        string Name { get; set; }
        Vector2<double> Size { get; set; }
        Library SelectedLibrary { get; }
        TemplateSlide SelectedTemplate { get; set; }
        IPlaylist<ProPresenterCue> SelectedPlaylist { get; set; }
        bool CanSelectPlaylist { get; set; }
        LibraryPlaylistCollection Playlists { get; }
        ICommand<Library> SelectLibraryCommand { get; }
        ICommand<IPlaylist<ProPresenterCue>> SelectPlaylistCommand { get; }
        ICommand SubmitCommand { get; }
        event Action CloseDialog;
    }
}
