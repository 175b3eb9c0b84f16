namespace Pro.Common.Components.Reversibility
{
    /// <summary>
    /// EndCommit as the callers that name its last argument commit or KeepCommitted write it.
    /// </summary>
    public static class UndoStackExtensions
    {
        public static void EndCommit(this UndoStack stack, System.Action onUndo, System.Action onRedo, bool commit)
        {
            stack.EndCommit(onUndo, onRedo, autoFinalize: commit);
        }

        /// <summary>Records a step of the open commit (one of its own outside a commit): how to take it back and make it again.</summary>
        public static void Commit(this UndoStack stack, System.Action undo, System.Action redo)
        {
            stack.Record(undo, redo);
        }
    }

    public static class KeepCommittedUndoStackExtensions
    {
        public static void EndCommit(this UndoStack stack, System.Action onUndo, System.Action onRedo, bool KeepCommitted)
        {
            stack.EndCommit(onUndo, onRedo, autoFinalize: KeepCommitted);
        }
    }
}
