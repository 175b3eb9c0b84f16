namespace ProPresenter.UI
{
    /// <summary>The tabs of the preferences window, in their order.</summary>
    public enum PreferencesTab
    {
        GeneralTab,
        ScreensTab,
        ImportTab,
        GroupsTab,
        InputTab,
        NetworkTab,
        SyncTab,
        ServicesTab,
        ResiTab,
        AudioTab,
        AdvancedTab,
        DevicesTab,
        UpdatesTab
    }
}
