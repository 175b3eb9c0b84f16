/*
 * Declares the Edit group's actions. Copying and pasting a text style default to Ctrl+Alt+C and
 * Ctrl+Alt+V, and Key Mapping is given no default shortcut.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The Edit actions, with their default shortcuts.</summary>
    public class EditMenuGroup : InputActionGroupBase
    {
        public EditMenuGroup()
            : base("Edit")
        {
            CopyTextStyle = Create("Copy Text Style", VirtualKey.C, KeyModifiers.Control | KeyModifiers.Alt);
            PasteTextStyle = Create("Paste Text Style", VirtualKey.V, KeyModifiers.Control | KeyModifiers.Alt);
            KeyMapping = Create("Key Mapping");
        }

        public InputAction CopyTextStyle { get; }
        public InputAction PasteTextStyle { get; }
        public InputAction KeyMapping { get; }
    }
}
