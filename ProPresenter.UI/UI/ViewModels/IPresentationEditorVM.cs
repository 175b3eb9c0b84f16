namespace ProPresenter.UI.ViewModels
{
    /// <summary>The slide editor of presentations, as the other views see it.</summary>
    public partial interface IPresentationEditorVM : ISlideEditorVM
    {
    }
}
