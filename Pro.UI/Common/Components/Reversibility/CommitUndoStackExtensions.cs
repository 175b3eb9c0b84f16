namespace Pro.Common.Components.Reversibility
{
    public static class CommitUndoStackExtensions
    {
        /// <summary>Records a change in the open commit, with how to take it back and make it again.</summary>
        public static void Commit(this UndoStack stack, System.Action undo, System.Action redo)
        {
            stack.Record(undo, redo);
        }
    }
}
