/*
 * Adds a plan browser command, a settable selected plan, and a link drop command.
 */
using System.Windows.Input;
using ProPresenter.DO.PCO;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPCOLiveVM
    {
        ICommand ShowPlanBrowserCommand { get; }

        PCOObject SelectedPlan { get; set; }

        Pro.UI.Components.ICommand<PresentationView.LinkCommandParameters> LinkDropFilesCommand { get; }
    }
}
