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
    }

    public static class ReportUndoStackExtensions
    {
        /// <summary>EndCommit as the callers that name its last argument report write it: the commit closes and is reported as made.</summary>
        public static void EndCommit(this UndoStack stack, System.Action onUndo, System.Action onRedo, bool report)
        {
            stack.EndCommit(onUndo, onRedo, autoFinalize: report);
        }
    }
}

namespace Pro.Common.Components
{
    /// <summary>EndCommit as VisibilityLinkVM writes it (importing Pro.Common.Components only).</summary>
    public static class KeepCommittedUndoStackExtensions
    {
        public static void EndCommit(this Reversibility.UndoStack stack, System.Action onUndo, System.Action onRedo, bool KeepCommitted)
        {
            stack.EndCommit(onUndo, onRedo, autoFinalize: KeepCommitted);
        }
    }
}
