/*
 * Adds to IPreferencesVM the label preferences view model, read-only.
 */
using ProPresenter.UI.ViewModels.Preferences;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPreferencesVM
    {
        ILabelPreferenceVM LabelPreferenceVM { get; }
    }
}
