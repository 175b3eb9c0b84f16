using System;
using ProPresenter.DO.CCLI;

namespace ProPresenter.UI.ViewModels.Preferences
{
    public partial interface IGeneralPreferenceVM
    {
        /// <summary>Asks the main layout to edit the CCLI notice's template.</summary>
        event Action<CCLIPresentation> EditCCLITemplate;
    }
}
