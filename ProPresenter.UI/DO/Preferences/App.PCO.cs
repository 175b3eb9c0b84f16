using System;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        /// <summary>The Planning Center session kept for the next start; null when signed out.</summary>
        public string PCOSessionCookie { get; set; }

        public string PCOPlanningSessionCookie { get; set; }

        public DateTime? PCOSessionCookieExpiration { get; set; }

        public DateTime? PCOPlanningSessionCookieExpiration { get; set; }

        /// <summary>The active PCO Live plan, kept for the next start.</summary>
        public string SelectedPCOLiveServiceTypeID { get; set; }

        public string SelectedPCOLivePlanID { get; set; }
    }
}
