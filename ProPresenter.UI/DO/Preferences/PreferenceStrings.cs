namespace ProPresenter.DO.Preferences
{
    /// <summary>The names of preference properties, as their change notifications carry them.</summary>
    public static class PreferenceStrings
    {
        public const string ShowHoW = nameof(General.ShowHoW);
    }
}
