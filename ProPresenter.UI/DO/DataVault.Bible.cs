using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ProPresenter.DO.Librarian;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static ObservableCollection<Library> _libraryCollection;

        /// <summary>The libraries, one folder each under CommonPaths.Libraries; a Default one when there is none.</summary>
        public static ObservableCollection<Library> LibraryCollection
        {
            get
            {
                if (_libraryCollection == null)
                {
                    Directory.CreateDirectory(Path.Combine(CommonPaths.Libraries, "Default"));
                    _libraryCollection = new ObservableCollection<Library>(Directory.GetDirectories(CommonPaths.Libraries).OrderBy(f => f).Select(f => new Library(f)));
                }
                return _libraryCollection;
            }
        }
    }
}
