namespace ProPresenter.UI.ViewModels
{
    /// <summary>The slide editor of masks, as the other views see it.</summary>
    public partial interface IMaskEditorVM : ISlideEditorVM
    {
    }
}
