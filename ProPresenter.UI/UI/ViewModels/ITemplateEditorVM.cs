namespace ProPresenter.UI.ViewModels
{
    /// <summary>The slide editor of templates (themes), as the other views see it.</summary>
    public partial interface ITemplateEditorVM : ISlideEditorVM
    {
    }
}
