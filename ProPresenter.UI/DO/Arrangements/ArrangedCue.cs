using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Arrangements
{
    /// <summary>A cue at its place in an arrangement, with the group it belongs to.</summary>
    public class ArrangedCue
    {
        public ArrangedCue()
        {
        }

        public ArrangedCue(SlideCue source, CueGroup group)
        {
            Source = source;
            Group = group;
        }

        public SlideCue Source { get; set; }

        public CueGroup Group { get; }

        public bool IsEnabled { get; set; } = true;

        /// <summary>Whether the cue is the first of its group.</summary>
        public bool IsGroupHead => Group != null && Group.Cues.Count > 0 && Group.Cues[0] == Source;

        /// <summary>Whether the cue is the last of its group.</summary>
        public bool IsGroupTail => Group != null && Group.Cues.Count > 0 && Group.Cues[Group.Cues.Count - 1] == Source;
    }
}
