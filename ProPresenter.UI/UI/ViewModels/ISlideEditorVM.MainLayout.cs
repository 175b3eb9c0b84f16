using Pro.UI.Components;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ISlideEditorVM
    {
        /// <summary>Adds a slide (from the template, or blank) to what the editor edits.</summary>
        ICommand<TemplateSlide> AddCommand { get; }
    }
}
