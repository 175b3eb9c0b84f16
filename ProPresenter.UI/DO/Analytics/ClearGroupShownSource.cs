namespace ProPresenter.DO.Analytics
{
    /// <summary>Where the user opened the clear groups window from.</summary>
    public enum ClearGroupShownSource
    {
        Menu,
        Hotkey,
        ClearPanel
    }
}
