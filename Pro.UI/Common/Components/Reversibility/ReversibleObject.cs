using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace Pro.Common.Components.Reversibility
{
    /// <summary>A bindable part of a document whose property changes go on the document's undo stack.</summary>
    public abstract class ReversibleObject : NotifyPropertyChangedBase
    {
        [JsonIgnore]
        public UndoStack UndoStack { get; set; }

        /// <summary>The undo stack that Change records on: the object's own, or its owner's for a part of it.</summary>
        protected virtual UndoStack ChangeStack => UndoStack;

        /// <summary>Sets the field and records how to set the property back and again.</summary>
        protected bool Change<T>(ref T field, T value, Action<T> apply, [CallerMemberName] string propertyName = null)
        {
            var old = field;
            if (!SetValue(propertyName, ref field, value))
            {
                return false;
            }
            ChangeStack?.Record(() => apply(old), () => apply(value));
            return true;
        }
    }
}
