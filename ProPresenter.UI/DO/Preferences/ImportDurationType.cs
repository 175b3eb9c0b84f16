namespace ProPresenter.DO.Preferences
{
    /// <summary>How long an imported image stays before its next behaviour: never, a set time, or a random time.</summary>
    public enum ImportDurationType
    {
        None,
        Fixed,
        Random
    }
}
