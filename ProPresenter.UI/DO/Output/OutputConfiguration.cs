using System.Collections.ObjectModel;

namespace ProPresenter.DO.Output
{
    /// <summary>The screens the controller renders to.</summary>
    public partial class OutputConfiguration
    {
        public ObservableCollection<ScreenArrangement> AudienceArrangementScreens => OutputVault.AudienceScreenArrangementCollection;

        public ObservableCollection<ScreenArrangement> StageArrangementScreens => OutputVault.StageScreenArrangementCollection;
    }
}
