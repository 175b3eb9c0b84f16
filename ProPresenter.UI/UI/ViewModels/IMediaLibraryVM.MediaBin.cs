using System.Collections.Generic;
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMediaLibraryVM
    {
        IMediaPlaylistVM PlaylistVM { get; }

        IEnumerable<MediaCue> Items { get; }

        ICommand<MediaCue> TriggerMediaItemCommand { get; }

        ICommand<string[]> ImportFilesCommand { get; }

        ICommand AddPlaylistCommand { get; }

        ICommand AddFolderCommand { get; }

        ICommand<string> AddHotFolderCommand { get; }

        /// <summary>The bin became the active panel: its undo stack is the one the menus use.</summary>
        ICommand ActivateCommand { get; }
    }
}
