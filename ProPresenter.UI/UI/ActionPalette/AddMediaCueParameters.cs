/*
 * Carries a media-bin drop onto a slide to the command that adds the cues: what was dropped, the
 * target slide and two flags for the drop position.
 */
using System.Collections.Generic;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ActionPalette
{
    /// <summary>Media bin items dropped on a slide.</summary>
    public class AddMediaCueParameters
    {
        public IEnumerable<MediaCue> MediaCues { get; set; }
        public SlideCue TargetItem { get; set; }
        public bool DroppedBefore { get; set; }
        public bool DroppedOutside { get; set; }
    }
}
