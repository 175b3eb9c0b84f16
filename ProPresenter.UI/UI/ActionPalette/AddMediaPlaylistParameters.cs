/*
 * Carries a drop of media playlists onto a slide to its command, together with the slide dropped
 * on and two flags that describe where the drop fell.
 */
using System.Collections.Generic;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.UI.ActionPalette
{
    /// <summary>Media playlists dropped on a slide.</summary>
    public class AddMediaPlaylistParameters
    {
        public IEnumerable<IPlaylist<MediaCue>> Playlists { get; set; }
        public SlideCue TargetItem { get; set; }
        public bool DroppedBefore { get; set; }
        public bool DroppedOutside { get; set; }
    }
}
