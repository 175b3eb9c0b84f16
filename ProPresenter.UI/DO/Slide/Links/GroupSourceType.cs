namespace ProPresenter.DO.Slide.Links
{
    /// <summary>What of the slide's group a group link shows.</summary>
    public enum GroupSourceType
    {
        GroupName,
        HighlightColor
    }
}
