using System.Windows.Input;
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The Edit actions, with their default shortcuts.</summary>
    public class EditMenuGroup : InputActionGroupBase
    {
        public EditMenuGroup()
            : base("Edit")
        {
            CopyTextStyle = Create("Copy Text Style", VirtualKey.C, ModifierKeys.Control | ModifierKeys.Alt);
            PasteTextStyle = Create("Paste Text Style", VirtualKey.V, ModifierKeys.Control | ModifierKeys.Alt);
            KeyMapping = Create("Key Mapping");
        }

        public InputAction CopyTextStyle { get; }
        public InputAction PasteTextStyle { get; }
        public InputAction KeyMapping { get; }
    }
}
