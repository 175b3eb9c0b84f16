/*
 * Filters a library playlist collection's AllPlaylists down to the playlists of one item type that
 * pass a predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.DO.Playlists
{
    public static class LibraryPlaylistCollectionExtensions
    {
        /// <summary>The playlists, in folders too, that match.</summary>
        public static IEnumerable<IPlaylist<T>> GetPlaylists<T>(this LibraryPlaylistCollection playlists, Func<IPlaylist<T>, bool> predicate) where T : class
        {
            // OfType drops playlists of other item types. ToList runs the filter once, at call
            // time, so later changes to the collection leave the returned list as it was.
            return playlists.AllPlaylists.OfType<IPlaylist<T>>().Where(predicate).ToList();
        }
    }
}
