
/*
 * Builds the shared "Common" group. The constructor creates each action through the base class's
 * Create, which adds it to the group under the path "Common/" plus its label, with its default
 * shortcut. The read-only properties keep each created action so that callers can reach it
 * directly.
 */
namespace Pro.UI.InputActions
{
    /// <summary>The actions every list and editor shares.</summary>
    public class CommonInputActionGroup : InputActionGroupBase
    {
        public CommonInputActionGroup()
            : base("Common")
        {
            Open = Create("Open", VirtualKey.O, KeyModifiers.Control);
            Find = Create("Find", VirtualKey.F, KeyModifiers.Control);
            Undo = Create("Undo", VirtualKey.Z, KeyModifiers.Control);
            Redo = Create("Redo", VirtualKey.Y, KeyModifiers.Control);
            // Default shortcuts go straight into the action without the text-key check of
            // KeyboardGesture. F2 and Return would pass that check anyway, since neither types
            // text.
            Rename = Create("Rename", VirtualKey.F2);
            DeselectAll = Create("Deselect All", VirtualKey.A, KeyModifiers.Control | KeyModifiers.Shift);
            NavigateUp = Create("Navigate Up", VirtualKey.Up, KeyModifiers.Control);
            NavigateDown = Create("Navigate Down", VirtualKey.Down, KeyModifiers.Control);
            Submit = Create("Submit", VirtualKey.Return);
        }

        public InputAction Open { get; }
        public InputAction Find { get; }
        public InputAction Undo { get; }
        public InputAction Redo { get; }
        public InputAction Rename { get; }
        public InputAction DeselectAll { get; }
        public InputAction NavigateUp { get; }
        public InputAction NavigateDown { get; }
        public InputAction Submit { get; }
    }
}
