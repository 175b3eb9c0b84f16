using System;

namespace Pro.Common.Components.Reversibility
{
    /// <summary>An undo action named after its tag.</summary>
    public class TaggedUndoAction<T> : UndoAction where T : Enum
    {
        public TaggedUndoAction(T tag, bool isHidden = false)
            : base(tag.ToString(), isHidden)
        {
            Tag = tag;
        }

        public T Tag { get; }
    }
}
