using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Arrangements
{
    /// <summary>A slide as it stands in an arrangement of a presentation.</summary>
    public class ArrangedCue
    {
        public bool IsEnabled { get; set; } = true;

        public SlideCue Source { get; set; }
    }
}
