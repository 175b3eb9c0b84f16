/*
 * Declares the "View" group: actions that show or toggle editors and Bibles and open panels such
 * as audio bin, stage, timers, messages, props, macros and media bin. Each is a read-only property
 * assigned once in the constructor from the base class's Create, and most of them are given a
 * default shortcut there.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The View actions, with their default shortcuts.</summary>
    public class ViewMenuGroup : InputActionGroupBase
    {
        /// <summary>
        /// Three shortcut families are used: Ctrl plus a digit picks a main view, Ctrl or
        /// Ctrl+Shift with E or B shows or toggles an editor or the Bibles, and Ctrl+Alt plus a
        /// letter opens a panel.
        /// </summary>
        public ViewMenuGroup()
            : base("View")
        {
            // VirtualKey.D1 is the main keyboard's 1 key, so this is Ctrl+1; the next two lines
            // use Ctrl+2 and Ctrl+3.
            Show = Create("Show", VirtualKey.D1, KeyModifiers.Control);
            ShowPresentationEditor = Create("Show Presentation Editor", VirtualKey.D2, KeyModifiers.Control);
            ShowReflowEditor = Create("Show Reflow Editor", VirtualKey.D3, KeyModifiers.Control);
            ShowBibles = Create("Show Bibles", VirtualKey.B, KeyModifiers.Control);
            // Ctrl+E toggles the presentation editor, and adding Shift (next line) toggles the
            // reflow editor instead.
            TogglePresentationEditor = Create("Toggle Presentation Editor", VirtualKey.E, KeyModifiers.Control);
            ToggleReflowEditor = Create("Toggle Reflow Editor", VirtualKey.E, KeyModifiers.Control | KeyModifiers.Shift);
            // Ctrl+Shift+B, while Show Bibles above is the same key without Shift.
            ToggleBibles = Create("Toggle Bibles", VirtualKey.B, KeyModifiers.Control | KeyModifiers.Shift);
            ContinuousPlaylist = Create("Continuous Playlist");
            // Ctrl+Alt+A; the panel shortcuts that follow use the same modifiers with S, T, M, P,
            // K and D.
            AudioBin = Create("Audio Bin", VirtualKey.A, KeyModifiers.Control | KeyModifiers.Alt);
            Stage = Create("Stage", VirtualKey.S, KeyModifiers.Control | KeyModifiers.Alt);
            Timers = Create("Timers", VirtualKey.T, KeyModifiers.Control | KeyModifiers.Alt);
            Messages = Create("Messages", VirtualKey.M, KeyModifiers.Control | KeyModifiers.Alt);
            Props = Create("Props", VirtualKey.P, KeyModifiers.Control | KeyModifiers.Alt);
            Macros = Create("Macros", VirtualKey.K, KeyModifiers.Control | KeyModifiers.Alt);
            // No key is passed for this action or for the later ones without a key argument, so
            // none of them gets a default shortcut here.
            PlanningCenter = Create("Planning Center");
            ToggleMediaBin = Create("Toggle Media Bin", VirtualKey.D, KeyModifiers.Control | KeyModifiers.Alt);
            MediaStore = Create("Media Store");
            Calendar = Create("Calendar");
            ActionPalette = Create("Action Palette");
            TestPatterns = Create("Test Patterns");
            DownloadManager = Create("Download Manager");
            OpenProPresenterControl = Create("Open Pro Presenter Control");
        }

        public InputAction Show { get; }
        public InputAction ShowPresentationEditor { get; }
        public InputAction ShowReflowEditor { get; }
        public InputAction ShowBibles { get; }
        public InputAction TogglePresentationEditor { get; }
        public InputAction ToggleReflowEditor { get; }
        public InputAction ToggleBibles { get; }
        public InputAction ContinuousPlaylist { get; }
        public InputAction AudioBin { get; }
        public InputAction Stage { get; }
        public InputAction Timers { get; }
        public InputAction Messages { get; }
        public InputAction Props { get; }
        public InputAction Macros { get; }
        public InputAction PlanningCenter { get; }
        public InputAction ToggleMediaBin { get; }
        public InputAction MediaStore { get; }
        public InputAction Calendar { get; }
        public InputAction ActionPalette { get; }
        public InputAction TestPatterns { get; }
        public InputAction DownloadManager { get; }
        public InputAction OpenProPresenterControl { get; }
    }
}
