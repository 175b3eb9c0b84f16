namespace ProPresenter.UI.ViewModels
{
    public partial interface ISlideInspectorVM
    {
    }
}
