/*
 * Declares the "Window" group: minimize, maximize, restore and welcome actions as read-only
 * properties assigned in the constructor.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The Window actions, with their default shortcuts.</summary>
    public class WindowMenuGroup : InputActionGroupBase
    {
        public WindowMenuGroup()
            : base("Window")
        {
            // Ctrl+M; the other three actions get no default shortcut.
            Minimize = Create("Minimize", VirtualKey.M, KeyModifiers.Control);
            Maximize = Create("Maximize");
            Restore = Create("Restore");
            WelcomeToPro = Create("Welcome To Pro");
        }

        public InputAction Minimize { get; }
        public InputAction Maximize { get; }
        public InputAction Restore { get; }
        public InputAction WelcomeToPro { get; }
    }
}
