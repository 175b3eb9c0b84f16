namespace ProPresenter.DO.Bibles
{
    /// <summary>Which slides of a passage show its reference.</summary>
    public enum ReferenceType
    {
        NOREF,
        OnFirstVerse,
        OnLastVerse,
        OnAllVerses
    }
}
