namespace ProPresenter.DO.Bibles
{
    /// <summary>How a passage is laid out on slides.</summary>
    public record BibleSlideDisplayOptions(ReferenceType ReferenceType, bool BreakOnNewVerse, bool DisplayTranslation, bool PreserveFontColor, bool ShowVerseNumbers, bool GroupMixedRangeVerses);
}
