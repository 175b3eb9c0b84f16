/*
 * Holds the chosen TimerType as a single settable property.
 */
using ProPresenter.DO.Timer;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>Chooses a timer's type.</summary>
    public partial interface ITimerTypeSelectorVM
    {
        TimerType SelectedTimerType { get; set; }
    }
}
