namespace Pro.Common.Components.Reversibility
{
    /// <summary>Names a commit of the undo stack (what Undo/Redo say they undo).</summary>
    public class UndoAction
    {
        public UndoAction(string name, bool isHidden = false)
        {
            Name = name;
            IsHidden = isHidden;
        }

        public string Name { get; }

        /// <summary>Undone and redone like any other, but not named in the Edit menu.</summary>
        public bool IsHidden { get; }
    }
}
