using System.Windows.Input;

namespace Pro.UI.InputActions
{
    /// <summary>A keyboard shortcut: a key with modifiers. Unlike KeyGesture it takes letter keys without modifiers.</summary>
    public class VirtualKeyGesture : InputGesture
    {
        public VirtualKeyGesture(VirtualKey key, ModifierKeys modifiers = ModifierKeys.None)
        {
            Key = key;
            Modifiers = modifiers;
        }

        public VirtualKey Key { get; }

        public ModifierKeys Modifiers { get; }

        public string GestureText
        {
            get
            {
                var text = string.Empty;
                if (Modifiers.HasFlag(ModifierKeys.Control)) { text += "Ctrl+"; }
                if (Modifiers.HasFlag(ModifierKeys.Alt)) { text += "Alt+"; }
                if (Modifiers.HasFlag(ModifierKeys.Shift)) { text += "Shift+"; }
                return text + Key.GetData().DisplayName;
            }
        }

        public static VirtualKeyGesture CreateKeyGesture(VirtualKey key, ModifierKeys modifiers) => new VirtualKeyGesture(key, modifiers);

        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            if (!(inputEventArgs is KeyEventArgs e))
            {
                return false;
            }
            var key = e.Key == System.Windows.Input.Key.System ? e.SystemKey : e.Key;
            return key == Key.GetData().Key && Keyboard.Modifiers == Modifiers;
        }

        public override bool Equals(object obj) => obj is VirtualKeyGesture other && other.Key == Key && other.Modifiers == Modifiers;

        public override int GetHashCode() => ((int)Key << 4) | (int)Modifiers;

        public override string ToString() => GestureText;
    }
}
