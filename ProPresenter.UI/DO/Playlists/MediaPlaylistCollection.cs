using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Playlists
{
    /// <summary>The playlists of the media or audio bin.</summary>
    public abstract class MediaPlaylistCollection
    {
        public ObservableCollection<Playlist<MediaCue>> Playlists { get; } = new ObservableCollection<Playlist<MediaCue>>();

        public event Action<IPlaylist<MediaCue>> CollectionModified;

        public IEnumerable<IPlaylist<T>> GetPlaylists<T>() where T : class => Playlists.OfType<IPlaylist<T>>().ToArray();

        public IPlaylist<MediaCue> CreatePlaylist()
        {
            var playlist = new Playlist<MediaCue> { Name = "Playlist" };
            Playlists.Add(playlist);
            CollectionModified?.Invoke(playlist);
            return playlist;
        }
    }
}
