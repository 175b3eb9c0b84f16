/*
 * Local sync preferences view model contract, with no members of its own.
 */
namespace ProPresenter.UI.ViewModels.Preferences
{
    public interface ILocalSyncPreferenceVM
    {
    }
}
