/*
 * Creates the library collection on first access and returns that same instance afterwards.
 */
using ProPresenter.DO.Librarian;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static LibraryCollection _libraryCollection;

        /// <summary>The libraries: the folders under CommonPaths.Libraries.</summary>
        public static LibraryCollection LibraryCollection => _libraryCollection ??= new LibraryCollection();
    }
}
