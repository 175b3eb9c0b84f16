/*
 * Declares the "Screens" group: actions for enabling the audience and stage outputs, editing looks
 * and layouts, configuring screens and controlling capture, each a read-only property assigned
 * once in the constructor.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The Screens actions, with their default shortcuts.</summary>
    public class ScreensMenuGroup : InputActionGroupBase
    {
        /// <summary>
        /// Four actions get a default shortcut from the key and modifiers passed to Create; the
        /// capture actions and Edit Layouts get none here.
        /// </summary>
        public ScreensMenuGroup()
            : base("Screens")
        {
            // Ctrl+F1 here, while Configure Screens below adds Alt to the same key, so the two
            // shortcuts differ only by Alt.
            AudienceEnable = Create("Audience Enable", VirtualKey.F1, KeyModifiers.Control);
            EditLooks = Create("Edit Looks", VirtualKey.L, KeyModifiers.Control | KeyModifiers.Alt);
            StageEnable = Create("Stage Enable", VirtualKey.F2, KeyModifiers.Control);
            EditLayouts = Create("Edit Layouts");
            ConfigureScreens = Create("Configure Screens", VirtualKey.F1, KeyModifiers.Control | KeyModifiers.Alt);
            StartCapture = Create("Start Capture");
            StopCapture = Create("Stop Capture");
            CaptureSettings = Create("Capture Settings");
        }

        public InputAction AudienceEnable { get; }
        public InputAction EditLooks { get; }
        public InputAction StageEnable { get; }
        public InputAction EditLayouts { get; }
        public InputAction ConfigureScreens { get; }
        public InputAction StartCapture { get; }
        public InputAction StopCapture { get; }
        public InputAction CaptureSettings { get; }
    }
}
