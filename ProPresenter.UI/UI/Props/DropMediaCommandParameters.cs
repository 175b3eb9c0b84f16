using System.Collections.Generic;
using Pro.UI.Commands;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.Props
{
    /// <summary>Files or media-bin cues dropped on the props list; inside a prop (TargetProp) or between props.</summary>
    public class DropMediaCommandParameters : DropCommandParameters
    {
        public IEnumerable<MediaCue> MediaCues { get; set; } = new MediaCue[0];

        public SlideCue TargetProp { get; set; }
    }
}
