using System;
using System.Linq;

namespace ProPresenter.ViewModels
{
    public partial class AppUpdaterVM
    {
        /// <summary>
        /// With a registered licence: when some found releases are past what the licence covers, a check by hand
        /// offers Pro (ShowPurchasePro); the check then goes on with the releases it covers, if any.
        /// </summary>
        private void CheckRegistrationStatus(Action proceed, bool isManual)
        {
            if (isManual && this.UpdateResults.AllReleases.Any(r => !r.IsAvailable))
            {
                this.ShowPurchasePro?.Invoke();
            }

            if (this.UpdateResults.AvailableReleases.Any())
            {
                proceed();
            }
        }
    }
}
