using System.Collections.Generic;

namespace ProPresenter.UI.Thumbnails
{
    /// <summary>Items dragged onto an item of a target: before or after it, moved or copied.</summary>
    public class DragDropCommandParameters<TItem, TTarget>
    {
        public IEnumerable<TItem> Items { get; set; } = new TItem[0];

        public TItem TargetItem { get; set; }

        public TTarget Target { get; set; }

        public bool DroppedBefore { get; set; }

        public bool Copy { get; set; }

        /// <summary>Where the items come from (the presentation they are dragged out of).</summary>
        public TTarget Source { get; set; }

        /// <summary>Dropped beside the target's group rather than inside it.</summary>
        public bool DroppedOutside { get; set; }
    }
}
