/*
 * Theme commands that export, create, edit and delete themes, and add the current selection to a
 * new theme or to a theme passed as the parameter.
 */
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ITemplateVM
    {
        ICommand ExportThemeCommand { get; }
        ICommand NewThemeCommand { get; }
        ICommand<Theme> EditThemeCommand { get; }
        ICommand<Theme> DeleteThemeCommand { get; }
        ICommand AddSelectionToNewThemeCommand { get; }
        ICommand<Theme> AddSelectionToThemeCommand { get; }
    }
}
