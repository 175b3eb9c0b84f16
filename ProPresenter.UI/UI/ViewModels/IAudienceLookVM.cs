using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IAudienceLookVM
    {
        ICommand EditLooksCommand { get; }
    }
}
