using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace ProPresenter.DO.Librarian
{
    /// <summary>The libraries: one per folder under CommonPaths.Libraries; there is always at least one.</summary>
    public class LibraryCollection : ObservableCollection<Library>
    {
        public const string DefaultLibraryName = "Default";

        public LibraryCollection()
        {
            Directory.CreateDirectory(Path.Combine(CommonPaths.Libraries, DefaultLibraryName));
            foreach (var folder in Directory.GetDirectories(CommonPaths.Libraries).OrderBy(f => f))
            {
                Add(new Library(Path.GetFileName(folder)));
            }
        }

        /// <summary>Adds the libraries whose folders came since they were read (a sync down brings them).</summary>
        public void ResolveDirectories()
        {
            foreach (var folder in Directory.GetDirectories(CommonPaths.Libraries).OrderBy(f => f))
            {
                if (!this.Any(l => l.Name == Path.GetFileName(folder)))
                {
                    Add(new Library(Path.GetFileName(folder)));
                }
            }
        }
    }
}
