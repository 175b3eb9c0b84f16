using System;

namespace Pro.UI.Templates
{
    /// <summary>The answers when a new theme's name is taken.</summary>
    [Flags]
    public enum ThemeConflictButtons
    {
        Cancel = 1,
        AddNewVersion = 2,
        WriteOver = 4
    }
}
