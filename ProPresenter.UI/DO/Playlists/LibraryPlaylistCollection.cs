using ProPresenter.DO.Cues;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ProPresenter.DO.Playlists
{
    /// <summary>The playlists (and playlist folders) of the library.</summary>
    public class LibraryPlaylistCollection : IEnumerable<IPlaylist<ProPresenterCue>>
    {
        private readonly List<IPlaylist<ProPresenterCue>> _playlists = new List<IPlaylist<ProPresenterCue>>();

        /// <summary>Raised with the playlist that was added or removed.</summary>
        public event Action<IPlaylist<ProPresenterCue>> CollectionModified;

        public void Add(IPlaylist<ProPresenterCue> playlist)
        {
            _playlists.Add(playlist);
            CollectionModified?.Invoke(playlist);
        }

        public bool Remove(IPlaylist<ProPresenterCue> playlist)
        {
            if (!_playlists.Remove(playlist))
            {
                return false;
            }
            CollectionModified?.Invoke(playlist);
            return true;
        }

        public IEnumerator<IPlaylist<ProPresenterCue>> GetEnumerator() => _playlists.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
