using System.Linq;

namespace ProPresenter.DO.Cues
{
    public partial class DocumentCue
    {
        /// <summary>The name of the library the item is in; null when it is in none.</summary>
        public string LibraryName => DataVault.LibraryCollection.FirstOrDefault(l => l.Contains(this))?.Name;
    }
}
