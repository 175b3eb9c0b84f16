using System.Collections.Generic;
using ProPresenter.DO.PCO;

namespace ProPresenter.UI.ViewModels.PCO
{
    /// <summary>The attachments of the active plan's items, one group per item.</summary>
    public interface IAttachmentManagerVM
    {
        PCOPlan ActivePlan { get; set; }

        AttachmentGroup SelectedAttachmentGroup { get; set; }

        IReadOnlyList<AttachmentGroup> AllAttachmentGroups { get; }
    }
}
