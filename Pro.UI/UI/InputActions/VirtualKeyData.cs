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
        public static VirtualKeyData GetData(this VirtualKey key)
        {
            var wpfKey = Enum.Parse<Key>(key.ToString());
            var name = key >= VirtualKey.D0 && key <= VirtualKey.D9 ? key.ToString().Substring(1) : key.ToString();
            return new VirtualKeyData(wpfKey, name);
        }

        /// <summary>True when the WPF key can be a shortcut key, giving its virtual key.</summary>
        public static bool IsSupported(this Key key, out VirtualKey virtualKey)
        {
            return Enum.TryParse(key.ToString(), out virtualKey) && virtualKey != VirtualKey.None;
        }
    }
}
