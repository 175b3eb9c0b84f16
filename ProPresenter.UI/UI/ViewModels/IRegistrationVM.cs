/*
 * Declares a registration expiration check that callers invoke on demand.
 */
namespace ProPresenter.UI.ViewModels
{
    public partial interface IRegistrationVM
    {
        void CheckRegistrationExpiration();
    }
}
