using System.Linq;
using System;
using System.Collections.Generic;

namespace ProPresenter.DO.Playlists
{
    public static class PlaylistHelper
    {
        /// <summary>Every playlist in the list and in its folders, that matches the filter.</summary>
        public static IEnumerable<Playlist<T>> GetPlaylists<T>(IEnumerable<IPlaylist<T>> playlists, Func<Playlist<T>, bool> filter = null) where T : class
        {
            foreach (var item in playlists)
            {
                if (item is Playlist<T> playlist)
                {
                    if (filter == null || filter(playlist))
                    {
                        yield return playlist;
                    }
                }
                else if (item is IEnumerable<IPlaylist<T>> folder)
                {
                    foreach (var inner in GetPlaylists(folder, filter))
                    {
                        yield return inner;
                    }
                }
            }
        }

        /// <summary>The first item of any playlist that matches.</summary>
        public static bool TryFindPlaylistItem<T>(IEnumerable<IPlaylist<T>> playlists, Func<T, bool> match, out T item) where T : class
        {
            item = GetPlaylists(playlists).SelectMany(p => p).FirstOrDefault(match);
            return item != null;
        }
    }
}
