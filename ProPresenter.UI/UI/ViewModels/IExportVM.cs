/*
 * Adds to the export view model the command that exports to images.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IExportVM
    {
        ICommand ExportToImagesCommand { get; }
    }
}
