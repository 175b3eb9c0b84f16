using System.Collections.ObjectModel;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller.Playback
{
    /// <summary>The slides on the outputs now.</summary>
    public class ActiveCueCollection : ObservableCollection<ArrangedCue>
    {
    }
}
