using ProPresenter.DO;
using ProPresenter.DO.Collections;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The utility view's tabs and the chosen one.</summary>
    public partial interface IUtilityViewVM
    {
        UtilityViewType SelectedViewType { get; set; }

        UtilityViewTypeCollection UtilityViewTabs { get; }
    }
}
