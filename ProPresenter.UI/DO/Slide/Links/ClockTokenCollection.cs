using System.Collections.ObjectModel;
using ProPresenter.DO.Messages;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The clock tokens a clock link's format text holds.</summary>
    public class ClockTokenCollection : ObservableCollection<ClockToken>
    {
    }
}
