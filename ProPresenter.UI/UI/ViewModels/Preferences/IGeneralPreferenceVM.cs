/*
 * General preferences member: a command for showing multiple playlist items.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels.Preferences
{
    public partial interface IGeneralPreferenceVM
    {
        ICommand ShowMultiplePlaylistItemsCommand { get; }
    }
}
