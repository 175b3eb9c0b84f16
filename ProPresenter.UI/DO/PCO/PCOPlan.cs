using System;
using System.Collections.Generic;

namespace ProPresenter.DO.PCO
{
    /// <summary>A Planning Center service plan: its items in order.</summary>
    public class PCOPlan : PCOObject
    {
        public string ServiceTypeID { get; set; }

        public string Title { get; set; }

        public DateTime Date { get; set; }

        public List<PCOPlanItem> Items { get; set; } = new List<PCOPlanItem>();
    }

    public class PCOPlanItem : PCOObject
    {
        public string Title { get; set; }

        [System.Text.Json.Serialization.JsonIgnore]
        public string Name => Title;

        public PCOPlanItemKind Kind { get; set; }

        /// <summary>The media file of a media item.</summary>
        public string MediaPath { get; set; }

        /// <summary>The presentation uploaded for the item (its file name), if any.</summary>
        public string Attachment { get; set; }
    }

    public enum PCOPlanItemKind
    {
        Item,
        Song,
        Media,
        Header
    }
}
