namespace ProPresenter.DO.Slide.Links
{
    /// <summary>What of the slide a slide-text link reads.</summary>
    public enum SlideTextSourceMode
    {
        Text,
        FormattedText = Text,
        PresentationNotes
    }
}
