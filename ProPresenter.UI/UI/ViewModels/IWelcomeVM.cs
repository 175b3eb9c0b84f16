/*
 * A parameterless command that shows the welcome dialog.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IWelcomeVM
    {
        ICommand ShowWelcomeDialogCommand { get; }
    }
}
