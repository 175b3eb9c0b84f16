using System.Collections.Generic;
using Pro.DO.Triggering;
using ProPresenter.UI.Thumbnails;

namespace ProPresenter.UI.ActionPalette
{
    /// <summary>Actions (or action types from the palette) dropped on a slide's thumbnail.</summary>
    public class ActionCommandParameters
    {
        public Thumbnail TargetThumbnail { get; set; }
        public IEnumerable<ActionType> ActionTypes { get; set; }
        public IEnumerable<ActionBase> Actions { get; set; }
        public bool DroppedBefore { get; set; }
        public bool DroppedOutside { get; set; }
    }
}
