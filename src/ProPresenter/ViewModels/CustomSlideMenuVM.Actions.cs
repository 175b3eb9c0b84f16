/*
 * The menu target set through the interface is cast to FrameworkElement and becomes
 * PlacementTarget.
 */
using System.Windows;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public partial class CustomSlideMenuVM
    {
        object ICustomSlideMenuVM.MenuTarget
        {
            set => PlacementTarget = (FrameworkElement)value;
        }
    }
}
