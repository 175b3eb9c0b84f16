using System.Collections.ObjectModel;
using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.DO.Output
{
    /// <summary>The screens the controller renders to.</summary>
    public partial class OutputConfiguration
    {
        public ObservableCollection<ScreenArrangement> AudienceArrangementScreens => OutputVault.AudienceScreenArrangementCollection;

        public StageScreenArrangementCollection StageArrangementScreens => OutputVault.StageScreenArrangementCollection;
    }
}
