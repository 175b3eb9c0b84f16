/*
 * Declares the Help group's five actions, from the help and feedback entries to the advanced
 * on-screen stats.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The Help actions, with their default shortcuts.</summary>
    public class HelpMenuGroup : InputActionGroupBase
    {
        public HelpMenuGroup()
            : base("Help")
        {
            ProHelp = Create("Pro Help");
            Feedback = Create("Feedback");
            WhatsNew = Create("Whats New");
            FindMyMouse = Create("Find My Mouse");
            // This three-modifier chord, Ctrl+Alt+Shift+S, is the only default shortcut in this
            // group.
            AdvancedOnScreenStats = Create("Advanced On Screen Stats", VirtualKey.S, KeyModifiers.Control | KeyModifiers.Alt | KeyModifiers.Shift);
        }

        public InputAction ProHelp { get; }
        public InputAction Feedback { get; }
        public InputAction WhatsNew { get; }
        public InputAction FindMyMouse { get; }
        public InputAction AdvancedOnScreenStats { get; }
    }
}
