using Pro.Common.Collections;

namespace ProPresenter.DO.Arrangements
{
    /// <summary>An order of a presentation's slides.</summary>
    public class Arrangement
    {
        public ImmutableObservableCollection<ArrangedCue> ArrangedCues { get; } = new ImmutableObservableCollection<ArrangedCue>();
    }
}
