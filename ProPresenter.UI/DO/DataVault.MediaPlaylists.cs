/*
 * Creates the visual and audio playlist collections lazily and finds a media or audio playlist by
 * its ID across both.
 */
using System;
using System.Linq;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static VisualPlaylistCollection _visualPlaylists;
        private static AudioPlaylistCollection _audioPlaylists;

        public static VisualPlaylistCollection VisualPlaylistCollection => _visualPlaylists ??= new VisualPlaylistCollection();

        public static AudioPlaylistCollection AudioPlaylistCollection => _audioPlaylists ??= new AudioPlaylistCollection();

        /// <summary>The media or audio playlist with the ID, or null.</summary>
        public static Playlist<MediaCue> FindMediaPlaylist(Guid id)
        {
            // Visual playlists are searched before audio ones, so a visual playlist wins when both
            // share an ID. The result is null when nothing matches.
            return VisualPlaylistCollection.Playlists.Concat(AudioPlaylistCollection.Playlists).FirstOrDefault(p => p.ID == id);
        }
    }
}
