namespace Pro.UI.InputActions
{
    /// <summary>Which actions the key mapping lists: all, the show controls (clear groups, group labels, macros, props) or the commands.</summary>
    public enum FilterType
    {
        ControlAndCommand,
        Control,
        Command
    }
}
