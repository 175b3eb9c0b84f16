/*
 * Adds to IPCOLinkVM a settable PCOLiveTheme and PCOLiveCountdownType.
 */
using ProPresenter.DO.PCO;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPCOLinkVM
    {
        PCOLiveTheme PCOLiveTheme { get; set; }

        PCOLiveCountdownType PCOLiveCountdownType { get; set; }
    }
}
