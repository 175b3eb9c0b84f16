using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.UI.Commands;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPropsVM
    {
        ICommand<SlideCue> TogglePropCommand { get; }

        ICommand<ShowSource> EditPropsCommand { get; }
    }
}
