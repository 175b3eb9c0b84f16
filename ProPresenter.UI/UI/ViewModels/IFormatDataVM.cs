/*
 * Exposes format settings: colour triggers, display format text, and hour, minute and second
 * styles. Commands add a colour trigger and save or reset the default colour triggers.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface IFormatDataVM
    {
        ColorTriggerCollection ColorTriggers { get; }
        
        string DisplayFormatText { get; set; }
        
        DO.Timer.TimerFormatStyle SelectedHourFormat { get; set; }
        
        DO.Timer.TimerFormatStyle SelectedMinuteFormat { get; set; }
        
        DO.Timer.TimerFormatStyle SelectedSecondFormat { get; set; }
        
        System.Windows.Input.ICommand AddColorTriggerCommand { get; }
        
        System.Windows.Input.ICommand SaveAsDefaultColorTriggersCommand { get; }
        
        System.Windows.Input.ICommand ResetToDefaultColorTriggersCommand { get; }
    }
}
