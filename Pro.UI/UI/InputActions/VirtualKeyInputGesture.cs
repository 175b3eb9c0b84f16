/*
 * Lets WPF command routing fire an action's command when the pressed key and the current modifiers
 * equal its shortcut.
 */
using System.Windows.Input;

namespace Pro.UI.InputActions
{
    /// <summary>A shortcut as WPF matches it against key presses, for an action's routed command.</summary>
    public class VirtualKeyInputGesture : InputGesture
    {
        public VirtualKeyInputGesture(VirtualKeyGesture gesture)
        {
            Gesture = gesture;
        }

        public VirtualKeyGesture Gesture { get; }

        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            if (!(inputEventArgs is KeyEventArgs e))
            {
                return false;
            }
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            // Without this step, no Alt shortcut would ever match.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            // Modifiers must match exactly, so Ctrl+Shift+O does not fire Ctrl+O.
            return key == Gesture.Key.GetData().Key && (int)Keyboard.Modifiers == (int)Gesture.Modifiers;
        }
    }
}
