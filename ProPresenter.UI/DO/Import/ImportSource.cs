namespace ProPresenter.DO.Import
{
    /// <summary>Where an import's data came from.</summary>
    public enum ImportSource
    {
        File,
        Clipboard,
        SongSelect
    }
}
