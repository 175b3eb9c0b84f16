using System.Text.Json.Serialization;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A part of an element (fill, stroke, shadow, feather) whose changes go on its element's undo stack.</summary>
    public abstract class ElementPart : ReversibleObject
    {
        private bool _isEnabled;

        [JsonIgnore]
        public ReversibleObject Owner { get; set; }

        protected override UndoStack ChangeStack => Owner?.UndoStack;

        /// <summary>Whether the part shows.</summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => Change(ref _isEnabled, value, v => IsEnabled = v);
        }

        /// <summary>A copy of the part, as a saved document would read it back.</summary>
        public T CloneAs<T>() where T : ElementPart => System.Text.Json.JsonSerializer.Deserialize<T>(System.Text.Json.JsonSerializer.Serialize(this, GetType()));
    }
}
