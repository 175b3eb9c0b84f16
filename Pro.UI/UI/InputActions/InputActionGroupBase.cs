using System.Collections.ObjectModel;

namespace Pro.UI.InputActions
{
    /// <summary>A named group of input actions, as the menus and the key mapping list them.</summary>
    public abstract class InputActionGroupBase : ObservableCollection<InputAction>
    {
        protected InputActionGroupBase(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Label => Name;

        /// <summary>Adds an action under this group's name and returns it.</summary>
        protected InputAction Create(string label, VirtualKey key = VirtualKey.None, KeyModifiers modifiers = KeyModifiers.None)
        {
            var action = new InputAction($"{Name}/{label}", key == VirtualKey.None ? null : new VirtualKeyGesture(key, modifiers));
            Add(action);
            return action;
        }
    }
}
