namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A countdown link that counts the time gone or the time left.</summary>
    public interface ICountdownSource
    {
        SourceType Source { get; set; }
    }
}
