/*
 * Creates the library playlist collection on first access and returns it on later calls.
 */
using ProPresenter.DO.Playlists;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static LibraryPlaylistCollection _libraryPlaylistCollection;

        public static LibraryPlaylistCollection LibraryPlaylistCollection => _libraryPlaylistCollection ??= new LibraryPlaylistCollection();
    }
}
