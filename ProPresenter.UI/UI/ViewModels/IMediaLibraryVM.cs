/*
 * Adds two parameterless commands to IMediaLibraryVM for the next and previous background.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMediaLibraryVM
    {
        ICommand TriggerNextBackgroundCommand { get; }
        ICommand TriggerPreviousBackgroundCommand { get; }
    }
}
