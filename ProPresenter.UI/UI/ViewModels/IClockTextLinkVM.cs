/*
 * Configures a clock text link: date and time format lengths, a 24-hour choice and display format
 * text over ClockData, with commands to save as or reset to default.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface IClockTextLinkVM
    {
        Pro.Localization.FormatLength DateFormat { get; set; }
        
        Pro.Localization.FormatLength TimeFormat { get; set; }
        
        bool Use24HourFormat { get; set; }
        
        string DisplayFormatText { get; set; }
        
        ClockData ClockData { get; }

        System.Windows.Input.ICommand SaveAsDefaultCommand { get; }

        System.Windows.Input.ICommand ResetToDefaultCommand { get; }
    }
}
