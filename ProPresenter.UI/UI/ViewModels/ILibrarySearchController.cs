namespace ProPresenter.UI.ViewModels
{
    /// <summary>The library page of the quick search, as the main layout reaches it.</summary>
    public interface ILibrarySearchController
    {
    }
}
