using System;
using System.Collections.Generic;

namespace ProPresenter.DO.PCO
{
    /// <summary>A Planning Center service plan: its items in order.</summary>
    public class PCOPlan
    {
        public string ID { get; set; }

        public string Title { get; set; }

        public DateTime Date { get; set; }

        public List<PCOPlanItem> Items { get; set; } = new List<PCOPlanItem>();
    }

    public class PCOPlanItem
    {
        public string ID { get; set; }

        public string Title { get; set; }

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
