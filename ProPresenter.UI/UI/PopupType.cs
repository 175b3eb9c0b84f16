namespace ProPresenter.UI
{
    /// <summary>The windows of the main layout that MainLayoutVM.SetSelectedViewCommand brings up.</summary>
    public enum PopupType
    {
        Timers,
        Messages,
        Props,
        Stage,
        Audio,
        Macros,
        ClearGroups
    }
}
