using System.Collections.Generic;
using Pro.Common.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;

namespace ProPresenter.UI.LibraryView
{
    /// <summary>Files dropped on the library panel: which, where (library or playlist) and at which index.</summary>
    public class DropFilesCommandParameters
    {
        public IEnumerable<string> Filenames { get; set; } = new string[0];

        /// <summary>A file still on a service, fetched before it is imported.</summary>
        public IRemoteFile RemoteFile { get; set; }

        public Library TargetLibrary { get; set; }

        /// <summary>The playlist (or folder) dropped on.</summary>
        public IPlaylist<ProPresenterCue> TargetPlaylist { get; set; }

        public int DropIndex { get; set; } = -1;
    }
}
