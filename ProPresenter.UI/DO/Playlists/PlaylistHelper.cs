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

        /// <summary>Puts a copy of each playlist (with copies of its items, under new IDs) after it, in its folder or in the list.</summary>
        public static void Duplicate<T>(IList<IPlaylist<T>> playlists, IEnumerable<IPlaylist<T>> selected) where T : class
        {
            foreach (var playlist in selected.ToArray())
            {
                if (playlist is not IDuplicable<T> original)
                {
                    continue;
                }
                var copy = original.Duplicate();
                copy.Parent = playlist.Parent;
                var siblings = (playlist.Parent as GroupPlaylist<T>)?.Children ?? playlists;
                siblings.Insert(siblings.IndexOf(playlist) + 1, copy);
            }
        }
    }
}
