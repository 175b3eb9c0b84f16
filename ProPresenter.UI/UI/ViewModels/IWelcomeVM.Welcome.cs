/*
 * Exposes the screen setup view model that WelcomeDialog uses to assign devices.
 */
using ProPresenter.UI.ViewModels.Welcome;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IWelcomeVM
    {
        IScreenSetupVM ScreenSetupVM { get; }
    }
}
