namespace ProPresenter.UI.Commands
{
    /// <summary>Where the user asked for a view.</summary>
    public enum ShowSource
    {
        PrimaryMenu,
        StageLayout,
        Other,
        ContextMenu,
        Output
,
        PreferencesWindow,
        CCLIReporting,
        NavigationBar,
        NotepadView,
        Timeline,
        PropsLayout
    }
}
