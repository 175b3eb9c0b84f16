using System.Collections.Generic;

namespace ProPresenter.DO.PCO
{
    /// <summary>The attachments of one plan item.</summary>
    public class AttachmentGroup
    {
        public AttachmentGroup(PCOPlanItem item, IReadOnlyList<string> attachments)
        {
            ReferenceObject = item;
            Attachments = attachments;
        }

        public PCOObject ReferenceObject { get; }

        public string Name => (ReferenceObject as PCOPlanItem)?.Title;

        /// <summary>The attached files (full paths).</summary>
        public IReadOnlyList<string> Attachments { get; }
    }
}
