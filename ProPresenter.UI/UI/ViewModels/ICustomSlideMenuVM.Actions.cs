namespace ProPresenter.UI.ViewModels
{
    public partial interface ICustomSlideMenuVM
    {
        /// <summary>The slide (a FrameworkElement) the menu was opened on, where the action editor opens; object, so the VM loads without WPF.</summary>
        object MenuTarget { set; }
    }
}
