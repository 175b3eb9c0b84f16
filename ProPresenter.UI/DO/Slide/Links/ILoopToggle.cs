namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A countdown link that can ignore its media's looping.</summary>
    public interface ILoopToggle
    {
        bool IgnoreLooping { get; set; }
    }
}
