using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPCOLiveVM
    {
        ICommand ShowPlanBrowserCommand { get; }
    }
}
