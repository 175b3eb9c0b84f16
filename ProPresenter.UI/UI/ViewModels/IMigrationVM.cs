/*
 * Adds to IMigrationVM five parameterless import commands, for presentations, clipboard content,
 * media and two more sources.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMigrationVM
    {
        ICommand ImportPresentationCommand { get; }
        ICommand ImportFromClipboardCommand { get; }
        ICommand ImportPowerPointCommand { get; }
        ICommand ImportMediaCommand { get; }
        ICommand ImportFromPreviousVersionCommand { get; }
    }
}
