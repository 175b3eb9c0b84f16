namespace Pro.Common.Components.Reversibility
{
    /// <summary>The kind of an undo commit, and whether finishing it tells the stack's listeners.</summary>
    public class UndoAction
    {
        public UndoAction(UndoActionTypes types, bool notify = true)
        {
            Types = types;
            Notify = notify;
        }

        public UndoActionTypes Types { get; }

        public bool Notify { get; }
    }

    public static class UndoActionExtensions
    {
        public static UndoAction ToAction(this UndoActionTypes types, bool notify = true)
        {
            return new UndoAction(types, notify);
        }
    }
}
