using System;

namespace Pro.UI.InputActions
{
    /// <summary>The modifiers of a keyboard shortcut, with the values of System.Windows.Input.ModifierKeys.</summary>
    [Flags]
    public enum KeyModifiers
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8
    }
}
