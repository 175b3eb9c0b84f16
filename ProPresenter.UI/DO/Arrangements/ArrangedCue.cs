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
    }
}
