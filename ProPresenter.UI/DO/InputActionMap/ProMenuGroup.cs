/*
 * Declares the actions of the "ProPresenter" group (about, registration, preference pages, updates
 * and quit) as read-only InputAction properties, each assigned once in the constructor from the
 * base class's Create.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The ProPresenter actions, with their default shortcuts.</summary>
    public class ProMenuGroup : InputActionGroupBase
    {
        /// <summary>
        /// The string given to the base constructor is the group's name; each Create call takes the
        /// action's name and, for two actions here, a key and modifiers as its default shortcut.
        /// </summary>
        public ProMenuGroup()
            : base("ProPresenter")
        {
            About = Create("About");
            Registration = Create("Registration");
            // Default shortcut Ctrl plus the comma key (VirtualKey.OemComma).
            OpenPreferences = Create("Open Preferences", VirtualKey.OemComma, KeyModifiers.Control);
            General = Create("General");
            Screens = Create("Screens");
            Import = Create("Import");
            Groups = Create("Groups");
            Input = Create("Input");
            Network = Create("Network");
            Sync = Create("Sync");
            Services = Create("Services");
            Resi = Create("Resi");
            Audio = Create("Audio");
            Advanced = Create("Advanced");
            Devices = Create("Devices");
            Updates = Create("Updates");
            CheckForUpdates = Create("Check For Updates");
            // Default shortcut Ctrl+Q.
            Quit = Create("Quit", VirtualKey.Q, KeyModifiers.Control);
        }

        /// <summary>
        /// Get-only properties can be set only in the constructor, so each property keeps the same
        /// action instance for the group's whole lifetime.
        /// </summary>
        public InputAction About { get; }
        public InputAction Registration { get; }
        public InputAction OpenPreferences { get; }
        public InputAction General { get; }
        public InputAction Screens { get; }
        public InputAction Import { get; }
        public InputAction Groups { get; }
        public InputAction Input { get; }
        public InputAction Network { get; }
        public InputAction Sync { get; }
        public InputAction Services { get; }
        public InputAction Resi { get; }
        public InputAction Audio { get; }
        public InputAction Advanced { get; }
        public InputAction Devices { get; }
        public InputAction Updates { get; }
        public InputAction CheckForUpdates { get; }
        public InputAction Quit { get; }
    }
}
