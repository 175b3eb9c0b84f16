using System.Windows.Input;

namespace Pro.UI.InputActions
{
    /// <summary>A key press that the key mapping view hands to an action as its new shortcut.</summary>
    public class KeyboardGestureCommandParameter
    {
        public bool CtrlPressed { get; set; }

        public bool AltPressed { get; set; }

        public bool ShiftPressed { get; set; }

        public Key Key { get; set; }

        public Key SystemKey { get; set; }
    }
}
