using System.Linq;

namespace ProPresenter.DO.Librarian
{
    public partial class LibraryCollection
    {
        /// <summary>The library of that name; null when there is none.</summary>
        public Library FindLibrary(string name) => this.FirstOrDefault(l => l.Name == name);
    }
}
