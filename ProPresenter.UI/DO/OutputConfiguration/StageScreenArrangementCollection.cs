using System.Collections.ObjectModel;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>The screens of the stage output.</summary>
    public class StageScreenArrangementCollection : ObservableCollection<ScreenArrangementBase>
    {
    }
}
