/*
 * Configures an auto-advance text link: the source it uses and how hours, minutes, seconds and
 * milliseconds are each formatted, alongside TimerFormatData.
 */
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Timer;

namespace ProPresenter.UI.ViewModels
{
    public interface IAutoAdvanceTextLinkVM
    {
        SourceType AutoAdvanceSource { get; set; }
        
        TimerFormatData TimerFormatData { get; }
        
        TimerFormatStyle SelectedHourFormat { get; set; }
        
        TimerFormatStyle SelectedMinuteFormat { get; set; }
        
        TimerFormatStyle SelectedSecondFormat { get; set; }
        
        TimerFormatStyle SelectedMillisecondFormat { get; set; }
    }
}
