/*
 * Tests whether a playlist type equals any of the listed types; passing no types gives false.
 */
using System;

namespace ProPresenter.DO.Playlists
{
    public static class PlaylistTypeExtensions
    {
        public static bool IsAnyOf(this PlaylistType type, params PlaylistType[] types) => Array.IndexOf(types, type) >= 0;
    }
}
