namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationEditorVM : ISlideEditorVM
    {
    }
}
