/*
 * Adds to IPresentationVM the custom slide menu view model, read-only.
 */
namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationVM
    {
        ICustomSlideMenuVM CustomSlideMenuVM { get; }
    }
}
