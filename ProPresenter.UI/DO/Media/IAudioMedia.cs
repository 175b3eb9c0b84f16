namespace ProPresenter.DO.Media
{
    /// <summary>Media with sound.</summary>
    public interface IAudioMedia
    {
        AudioProperties Audio { get; }
    }
}
