using System.Collections.ObjectModel;

namespace ProPresenter.DO.Looks
{
    public class AudienceLookCollection : ObservableCollection<AudienceLook>
    {
    }
}
