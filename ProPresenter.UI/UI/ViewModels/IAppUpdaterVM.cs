/*
 * Adds the command behind a check for updates the user starts.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IAppUpdaterVM
    {
        ICommand ManuallyCheckUpdatesCommand { get; }
    }
}
