using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A part of an element (fill, stroke, shadow, feather) whose changes go on its element's undo stack.</summary>
    public abstract class ElementPart : NotifyPropertyChangedBase
    {
        [JsonIgnore]
        public ReversibleObject Owner { get; set; }

        protected bool Change<T>(ref T field, T value, Action<T> apply, [CallerMemberName] string propertyName = null)
        {
            var old = field;
            if (!SetValue(propertyName, ref field, value))
            {
                return false;
            }
            Owner?.UndoStack?.Record(() => apply(old), () => apply(value));
            return true;
        }

        /// <summary>A copy of the part, as a saved document would read it back.</summary>
        public T CloneAs<T>() where T : ElementPart => System.Text.Json.JsonSerializer.Deserialize<T>(System.Text.Json.JsonSerializer.Serialize(this, GetType()));
    }
}
