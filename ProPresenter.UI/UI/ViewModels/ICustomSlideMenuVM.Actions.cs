using System.Windows;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ICustomSlideMenuVM
    {
        /// <summary>The slide the menu was opened on, where the action editor opens.</summary>
        FrameworkElement PlacementTarget { get; set; }
    }
}
