using System.Windows.Input;

namespace ProPresenter.UI.ViewModels.Preferences
{
    public interface IAdvancedPreferenceVM
    {
        /// <summary>Hands the NDI finder settings to the core (when the window closes).</summary>
        ICommand UpdateNDIFinderSettingsCommand { get; }
    }
}
