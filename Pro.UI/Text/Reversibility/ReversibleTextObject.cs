using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace Pro.Text.Reversibility
{
    /// <summary>Settings of a text whose changes go on the undo stack of the element that holds it.</summary>
    public abstract class ReversibleTextObject : NotifyPropertyChangedBase
    {
        /// <summary>The element whose undo stack takes the changes (for settings outside a document).</summary>
        [JsonIgnore]
        public ReversibleObject Owner { get; set; }

        [JsonIgnore]
        internal TextDocument Document { get; set; }

        protected void Change<T>(ref T field, T value, Action<T> apply, [CallerMemberName] string propertyName = null)
        {
            var old = field;
            if (SetValue(propertyName, ref field, value))
            {
                (Document?.Owner ?? Owner)?.UndoStack?.Record(() => apply(old), () => apply(value));
                Document?.OnAttributesChanged();
            }
        }
    }
}
