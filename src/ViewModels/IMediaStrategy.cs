namespace ProPresenter.ViewModels
{
    /// <summary>How the actions menu adds a media file: to the selected slides or macros.</summary>
    public interface IMediaStrategy
    {
        bool CanConvertMediaToSlideElement { get; }

        void AddMediaAction(string mediaFile);

        void ConvertMediaToSlideElement();
    }
}
