/*
 * Answers two questions about modifier keys: whether any given modifier is held now, and whether a
 * key is itself a modifier.
 */
using System.Linq;
using System.Windows.Input;

namespace Pro.Common.Utility
{
    public static class KeyboardHelper
    {
        /// <summary>True when any of the modifiers is held.</summary>
        public static bool IsModifierPressed(params ModifierKeys[] modifiers)
        {
            // Passing no modifiers, or only ModifierKeys.None, gives false, since the mask is then
            // zero.
            return modifiers.Any(m => (Keyboard.Modifiers & m) != 0);
        }

        public static bool IsModifierKey(Key key)
        {
            // Covers the left and right Ctrl, Alt, Shift and Windows keys.
            return key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftAlt || key == Key.RightAlt
                || key == Key.LeftShift || key == Key.RightShift || key == Key.LWin || key == Key.RWin;
        }
    }
}
