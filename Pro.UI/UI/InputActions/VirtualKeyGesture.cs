/*
 * Holds a key and its modifiers as a shortcut with value equality, so two separately built
 * gestures for the same keys compare equal. Conflict detection and IsCustomized rely on this
 * equality.
 */
using System.Windows.Input;

namespace Pro.UI.InputActions
{
    /// <summary>A keyboard shortcut: a key with modifiers. Unlike KeyGesture it takes letter keys without modifiers.</summary>
    public class VirtualKeyGesture
    {
        public VirtualKeyGesture(VirtualKey key, KeyModifiers modifiers = KeyModifiers.None)
        {
            Key = key;
            Modifiers = modifiers;
        }

        public VirtualKey Key { get; }

        public KeyModifiers Modifiers { get; }

        public string GestureText
        {
            get
            {
                var text = string.Empty;
                // Modifiers are written in the fixed order Ctrl, Alt, Shift, and Windows is never
                // shown. For example, D1 with Control and Shift reads "Ctrl+Shift+1".
                if (Modifiers.HasFlag(KeyModifiers.Control)) { text += "Ctrl+"; }
                if (Modifiers.HasFlag(KeyModifiers.Alt)) { text += "Alt+"; }
                if (Modifiers.HasFlag(KeyModifiers.Shift)) { text += "Shift+"; }
                return text + Key.GetDisplayName();
            }
        }

        /// <summary>
        /// The cast keeps every bit because KeyModifiers uses the values of ModifierKeys.
        /// </summary>
        public static VirtualKeyGesture CreateKeyGesture(VirtualKey key, ModifierKeys modifiers) => new VirtualKeyGesture(key, (KeyModifiers)modifiers);

        public override bool Equals(object obj) => obj is VirtualKeyGesture other && other.Key == Key && other.Modifiers == Modifiers;

        /// <summary>
        /// Shifting the key left 4 bits leaves room for the modifier bits 1 to 8.
        /// </summary>
        public override int GetHashCode() => ((int)Key << 4) | (int)Modifiers;

        public override string ToString() => GestureText;
    }
}
