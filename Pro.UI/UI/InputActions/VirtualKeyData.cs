using System;
using System.Windows.Input;

namespace Pro.UI.InputActions
{
    /// <summary>What a virtual key stands for: its WPF key and the name shown for it.</summary>
    public class VirtualKeyData
    {
        public VirtualKeyData(Key key, string displayName)
        {
            Key = key;
            DisplayName = displayName;
        }

        public Key Key { get; }

        public string DisplayName { get; }
    }

    public static class VirtualKeyExtensions
    {
        public static VirtualKeyData GetData(this VirtualKey key) => new VirtualKeyData(Enum.Parse<Key>(key.ToString()), key.GetDisplayName());

        /// <summary>The name shown for the key ("1" for D1).</summary>
        public static string GetDisplayName(this VirtualKey key) => key >= VirtualKey.D0 && key <= VirtualKey.D9 ? key.ToString().Substring(1) : key.ToString();

        /// <summary>True for the keys that type text (letters, digits, space, punctuation): as a shortcut these need Ctrl or Alt.</summary>
        public static bool TypesText(this VirtualKey key) => key >= VirtualKey.A && key <= VirtualKey.NumPad9 || key == VirtualKey.Space || key >= VirtualKey.OemComma;

        /// <summary>True when the WPF key can be a shortcut key, giving its virtual key.</summary>
        public static bool IsSupported(this Key key, out VirtualKey virtualKey)
        {
            // By value: some keys have two names (Return and Enter), and either may come back from ToString.
            virtualKey = Array.Find(Enum.GetValues<VirtualKey>(), v => v != VirtualKey.None && v.GetData().Key == key);
            return virtualKey != VirtualKey.None;
        }
    }
}
