/*
 * Exposes Planning Center state on the controller: the live plan is forwarded to PCOConsumer, and
 * both session cookies are read from and written straight to the app settings, raising no change
 * notification here.
 */
using ProPresenter.DO.PCO;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>The plan PCO Live follows; cleared at sign-out.</summary>
        public PCOPlan PCOLiveActivePlan
        {
            get => PCOConsumer.LiveActivePlan;
            set => PCOConsumer.LiveActivePlan = value;
        }

        public string PCOAccountSessionCookie
        {
            get => DO.Preferences.App.Settings.PCOSessionCookie;
            set => DO.Preferences.App.Settings.PCOSessionCookie = value;
        }

        public string PlanningCenterSessionCookie
        {
            get => DO.Preferences.App.Settings.PCOPlanningSessionCookie;
            set => DO.Preferences.App.Settings.PCOPlanningSessionCookie = value;
        }
    }
}
