/*
 * Adds to ILibraryVM a command that takes a TemplateSlide.
 */
using Pro.UI.Components;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ILibraryVM
    {
        ICommand<TemplateSlide> SelectTemplateCommand { get; }
    }
}
