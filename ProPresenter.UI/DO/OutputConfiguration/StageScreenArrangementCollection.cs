using System.Collections.ObjectModel;

namespace ProPresenter.DO.OutputConfiguration
{
    public class StageScreenArrangementCollection : ObservableCollection<ScreenArrangementBase>
    {
    }
}
