namespace ProPresenter.DO.Cues
{
    /// <summary>What a library or playlist item is.</summary>
    public enum CueType
    {
        Document,
        Media,
        Header,
        Placeholder
    }
}
