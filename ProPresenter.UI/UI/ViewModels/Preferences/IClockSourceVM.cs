/*
 * Clock source view model contract whose single member refreshes the clock sources.
 */
namespace ProPresenter.UI.ViewModels.Preferences
{
    public interface IClockSourceVM
    {
        void RefreshClockSources();
    }
}
