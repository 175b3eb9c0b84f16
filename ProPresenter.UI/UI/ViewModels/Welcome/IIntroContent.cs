namespace ProPresenter.UI.ViewModels.Welcome
{
    /// <summary>One page of the intro: an image or video file.</summary>
    public interface IIntroContent
    {
        string Source { get; }
    }
}
