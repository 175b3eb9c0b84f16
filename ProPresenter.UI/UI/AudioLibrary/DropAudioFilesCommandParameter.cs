using System.Collections.Generic;
using Pro.Common.Components;
using ProPresenter.DO.Playlists;

namespace ProPresenter.UI.AudioLibrary
{
    /// <summary>Files dropped on the audio bin: local files, or one remote file to fetch first.</summary>
    public class DropAudioFilesCommandParameter
    {
        public IEnumerable<string> Filenames { get; set; } = new string[0];

        public IRemoteFile RemoteFile { get; set; }

        /// <summary>The playlist dropped on; null for the first one.</summary>
        public AudioPlaylist TargetPlaylist { get; set; }

        /// <summary>Where in the playlist the tracks go; at the end when out of range.</summary>
        public int DropIndex { get; set; } = -1;
    }
}
