namespace ProPresenter.UI.ViewModels.Welcome
{
    /// <summary>An intro page from a file of resources/Welcome (or a What's New folder).</summary>
    public class IntroContent : IIntroContent
    {
        public IntroContent(string source)
        {
            Source = System.IO.Path.GetFullPath(source);
        }

        public string Source { get; }
    }
}
