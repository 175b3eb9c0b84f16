// VisibilityLinkVM names the undo stack without its namespace (Pro.Common.Components.Reversibility).
global using UndoStack = Pro.Common.Components.Reversibility.UndoStack;
