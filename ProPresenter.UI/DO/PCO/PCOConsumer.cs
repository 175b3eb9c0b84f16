using System;
using Pro.Common.Components;
using ProPresenter.DO.Cues.PCO;
using Stubs.Services.PlanningCenter;

namespace ProPresenter.DO.PCO
{
    /// <summary>The program's Planning Center client: fetches plans and uploads items through the service.</summary>
    public class PCOConsumer : NotifyPropertyChangedBase
    {
        private readonly PlanningCenterService _service;
        private bool _isPCOBusy;
        private string _pcoBusyMessage = string.Empty;

        public PCOConsumer(PlanningCenterService service)
        {
            _service = service;
        }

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

        /// <summary>Fetches the plan again; the callback gets it, or null when the plan is gone.</summary>
        public void RefreshPCOPlan(PCOPlan plan, Action<PCOPlan> refreshed)
        {
            IsPCOBusy = true;
            var result = _service.GetPlan(plan.ID);
            IsPCOBusy = false;
            refreshed?.Invoke(result);
        }

        /// <summary>Uploads the item's presentation as the plan item's attachment.</summary>
        public void Upload(PCOPlan plan, PCOCueBase cue)
        {
            var file = cue.DocumentAction?.Presentation?.SourceFile?.Path;
            if (plan == null || cue.PCOItemID == null || file == null)
            {
                return;
            }
            _service.Upload(plan.ID, cue.PCOItemID, file);
            cue.Attachment = System.IO.Path.GetFileName(file);
        }
    }
}
