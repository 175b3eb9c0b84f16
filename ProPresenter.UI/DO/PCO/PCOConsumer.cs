using System;
using Pro.Common.Components;
using Pro.Common.OAuth;
using ProPresenter.DO.Cues.PCO;
using Stubs.Services.PlanningCenter;

namespace ProPresenter.DO.PCO
{
    /// <summary>The program's Planning Center client: signs in, fetches plans and uploads items through the service.</summary>
    public class PCOConsumer : NotifyPropertyChangedBase, IOAuthConsumer, ISessionCookies
    {
        private const string Domain = ".planningcenteronline.com";
        private static readonly TimeSpan SessionLength = TimeSpan.FromDays(14);
        private readonly PlanningCenterService _service;
        private bool _isPCOBusy;
        private string _pcoBusyMessage = string.Empty;
        private string _session;
        private DateTime? _sessionExpiration;

        public PCOConsumer(PlanningCenterService service)
        {
            _service = service;
            _session = Preferences.App.Settings.PCOSessionCookie;
        }

        /// <summary>Raised when a request needs a signed-in account.</summary>
        public event Action RequestPCOLogin;

        public event Action Deauthorized;

        public bool IsPCOBusy
        {
            get => _isPCOBusy;
            set => SetValue(ref _isPCOBusy, value, nameof(IsPCOBusy));
        }

        public string PCOBusyMessage
        {
            get => _pcoBusyMessage;
            set => SetValue(ref _pcoBusyMessage, value, nameof(PCOBusyMessage));
        }

        public CredentialState AuthorizationState => _session != null ? CredentialState.Ok : CredentialState.NotAuthorized;

        public bool IsAuthorized => AuthorizationState == CredentialState.Ok;

        public string LoginResource => "https://login" + Domain;

        /// <summary>The plan PCO Live follows.</summary>
        public PCOPlan LiveActivePlan { get; set; }

        private string _username = string.Empty;

        /// <summary>The account signed in this session; empty when signed out.</summary>
        public string Username { get => _username; private set => SetValue(ref _username, value, nameof(Username)); }

        public bool Authorize(string user, string password)
        {
            _session = _service.SignIn(user, password);
            Username = _session != null ? user : string.Empty;
            _sessionExpiration = _session != null ? DateTime.Now + SessionLength : null;
            OnPropertyChanged(nameof(AuthorizationState));
            OnPropertyChanged(nameof(IsAuthorized));
            if (IsAuthorized)
            {
                ReloadOrganizationData();
            }
            return IsAuthorized;
        }

        public string GetCookie(string domain, string name, out DateTime? expiration)
        {
            expiration = _sessionExpiration;
            return domain == Domain && (name == "_account_center_session" || name == "planning_center_session") ? _session : null;
        }

        /// <summary>Signs out: forgets the session and the active live plan.</summary>
        public void Deauthorize()
        {
            _session = null;
            _sessionExpiration = null;
            Username = string.Empty;
            LiveActivePlan = null;
            var settings = Preferences.App.Settings;
            settings.PCOSessionCookie = settings.PCOPlanningSessionCookie = null;
            settings.PCOSessionCookieExpiration = settings.PCOPlanningSessionCookieExpiration = null;
            settings.SelectedPCOLivePlanID = settings.SelectedPCOLiveServiceTypeID = null;
            settings.UpdateSettingsFile();
            DataVault.PCOOrganization.Name = string.Empty;
            DataVault.PCOOrganization.Items = Array.Empty<PCOPlan>();
            OnPropertyChanged(nameof(AuthorizationState));
            OnPropertyChanged(nameof(IsAuthorized));
            Deauthorized?.Invoke();
        }

        /// <summary>Fetches the organisation's name and plans again.</summary>
        public void ReloadOrganizationData()
        {
            if (!EnsureAuthorized())
            {
                return;
            }
            DataVault.PCOOrganization.Name = _service.GetOrganizationName();
            DataVault.PCOOrganization.Items = _service.GetPlans();
        }

        /// <summary>Fetches the plan with its items; the callback gets it, or null when it can't be had.</summary>
        public void LoadPlanItems(PCOPlan plan, Action<PCOPlan> loaded)
        {
            if (!EnsureAuthorized())
            {
                loaded?.Invoke(null);
                return;
            }
            RefreshPCOPlan(plan, loaded);
        }

        /// <summary>Fetches the plan again; the callback gets it, or null when the plan is gone.</summary>
        public void RefreshPCOPlan(PCOPlan plan, Action<PCOPlan> refreshed)
        {
            if (!EnsureAuthorized())
            {
                return;
            }
            IsPCOBusy = true;
            var result = _service.GetPlan(plan.ID);
            IsPCOBusy = false;
            refreshed?.Invoke(result);
        }

        /// <summary>The attached file of the plan item; null when it has none.</summary>
        public string AttachmentPath(PCOPlan plan, PCOPlanItem item) => item.Attachment != null ? _service.AttachmentPath(plan.ID, item.Attachment) : null;

        /// <summary>Uploads the item's presentation as the plan item's attachment.</summary>
        public void Upload(PCOPlan plan, PCOCueBase cue)
        {
            var file = cue.DocumentAction?.Presentation?.SourceFile?.Path;
            if (plan == null || cue.PCOItemID == null || file == null || !EnsureAuthorized())
            {
                return;
            }
            _service.Upload(plan.ID, cue.PCOItemID, file);
            cue.Attachment = System.IO.Path.GetFileName(file);
        }

        private bool EnsureAuthorized()
        {
            if (!IsAuthorized)
            {
                RequestPCOLogin?.Invoke();
            }
            return IsAuthorized;
        }
    }
}
