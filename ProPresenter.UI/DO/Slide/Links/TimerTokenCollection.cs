using System.Collections.ObjectModel;
using ProPresenter.DO.Messages;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The timer tokens a time link's format text holds.</summary>
    public class TimerTokenCollection : ObservableCollection<TimerToken>
    {
    }
}
