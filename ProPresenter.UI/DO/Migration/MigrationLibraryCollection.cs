using System.Collections.ObjectModel;

namespace ProPresenter.DO.Migration
{
    public class MigrationLibraryCollection : ObservableCollection<MigrationLibrary>
    {
    }
}
