/*
 * Adds to IOutputScreenLinkVM the screen arrangements on offer and a settable selected one.
 */
using System.Collections.Generic;
using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IOutputScreenLinkVM
    {
        IEnumerable<ScreenArrangementBase> Screens { get; }
        ScreenArrangementBase SelectedScreen { get; set; }
    }
}
