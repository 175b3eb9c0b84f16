/*
 * Converts a hotkey's letter or digit between string, HotkeyKey and WPF Key in both directions,
 * with null and Key.None mapping to each other.
 */
using System;

namespace ProPresenter.DO.Hotkey
{
    /// <summary>The letter or digit of a slide hotkey, usable as text or as a keyboard key.</summary>
    public record HotkeyKey(string Value)
    {
        public static implicit operator string(HotkeyKey key) => key?.Value;

        public static implicit operator HotkeyKey(string value) => value == null ? null : new HotkeyKey(value);

        /// <summary>
        /// The Key names for digits are D0 to D9, so digits get a "D" prefix. Parsing ignores case,
        /// so "7" gives Key.D7 and "a" gives Key.A.
        /// </summary>
        public static implicit operator System.Windows.Input.Key(HotkeyKey key) =>
            key == null ? System.Windows.Input.Key.None : Enum.Parse<System.Windows.Input.Key>(char.IsDigit(key.Value[0]) ? "D" + key.Value : key.Value, true);

        public static implicit operator HotkeyKey(System.Windows.Input.Key key)
        {
            var name = key.ToString();
            // Two-letter names starting with D drop the D, so Key.D7 gives "7" while Key.D stays
            // "D".
            return key == System.Windows.Input.Key.None ? null : new HotkeyKey(name.Length == 2 && name[0] == 'D' ? name.Substring(1) : name);
        }

        public override string ToString() => Value;
    }
}
