using System;

namespace Pro.Common.Components.Reversibility
{
    /// <summary>What an undo commit changed.</summary>
    [Flags]
    public enum UndoActionTypes
    {
        None = 0,
        PropertiesChanged = 1,
        UpdateUI = 2,
        AddCue = 4,
        RemoveCue = 8,
        MoveCue = 16,
        CopyCueGroup = 32,
        ModifyPresentation = 64
    }
}
