/*
 * The menu target set through the interface is cast to FrameworkElement and kept as
 * ContextMenuTarget.
 */
using System.Windows;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public partial class MacroCollectionVM
    {
        object IMacroCollectionVM.MenuTarget
        {
            set => ContextMenuTarget = (FrameworkElement)value;
        }
    }
}
