namespace ProPresenter.UI.OutputConfiguration
{
    /// <summary>What choosing a device does: put it on a screen's part, take it off, or make a new screen on it.</summary>
    public enum AssignDeviceMode
    {
        Assign,
        Unassign,
        NewScreen
    }
}
