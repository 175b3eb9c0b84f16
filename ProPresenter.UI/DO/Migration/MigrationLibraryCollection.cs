using System.Collections.ObjectModel;

namespace ProPresenter.DO.Migration
{
    public class MigrationLibraryCollection : ObservableCollection<MigrationLibrary>
    {
        /// <summary>Puts a library of the given folder, under the same name and choice, in place of the one given.</summary>
        public void ReplaceFolder(MigrationLibrary library, string folder)
        {
            var index = IndexOf(library);
            if (index >= 0)
            {
                this[index] = new MigrationLibrary(library.Name, folder) { ShouldImport = library.ShouldImport };
            }
        }
    }
}
