using System;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMainLayoutVM
    {
        /// <summary>Asks for the registration window; true to show the name and unlock code input.</summary>
        event Action<bool> ShowRegistration;
    }
}
