namespace ProPresenter.DO.Import
{
    /// <summary>The choices offered when an imported file's name is taken.</summary>
    public enum FileExistsResult
    {
        ReplaceOrSkip,
        Replace,
        Skip,
        ReplaceAll,
        SkipAll,
        Abort
    }
}
