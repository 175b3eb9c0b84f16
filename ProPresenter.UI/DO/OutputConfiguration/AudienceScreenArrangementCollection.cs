using System.Collections.ObjectModel;

namespace ProPresenter.DO.OutputConfiguration
{
    public class AudienceScreenArrangementCollection : ObservableCollection<ScreenArrangementBase>
    {
    }
}
