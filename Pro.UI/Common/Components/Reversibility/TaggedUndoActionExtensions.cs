using System;

namespace Pro.Common.Components.Reversibility
{
    public static class TaggedUndoActionExtensions
    {
        /// <summary>An undo action named after the tag.</summary>
        public static UndoAction ToAction<T>(this T tag, bool isHidden = false) where T : Enum
        {
            return new UndoAction(tag.ToString(), isHidden);
        }
    }
}
