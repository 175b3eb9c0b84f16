/*
 * A parameterless command that shows the What's New dialog.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels.WhatsNew
{
    public partial interface IWhatsNewVM
    {
        ICommand ShowDialogCommand { get; }
    }
}
