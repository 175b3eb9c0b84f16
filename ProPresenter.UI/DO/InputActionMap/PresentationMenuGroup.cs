/*
 * Declares the Presentation group's actions for adding and stepping slides, stepping backgrounds,
 * clearing layers and triggering. Most of them get default shortcuts. The clear actions run in
 * order across the function keys, and background stepping repeats slide stepping with Ctrl+Shift
 * added.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The Presentation actions, with their default shortcuts.</summary>
    public class PresentationMenuGroup : InputActionGroupBase
    {
        public PresentationMenuGroup()
            : base("Presentation")
        {
            // Ctrl+Shift+Return adds a slide. The same two modifiers recur on the background
            // arrows and on Show Triggered Presentation.
            NewSlide = Create("New Slide", VirtualKey.Return, KeyModifiers.Control | KeyModifiers.Shift);
            // Plain Right and Left step through slides. The background actions below use the same
            // keys with Ctrl+Shift.
            NextSlide = Create("Next Slide", VirtualKey.Right);
            PreviousSlide = Create("Previous Slide", VirtualKey.Left);
            NextBackground = Create("Next Background", VirtualKey.Right, KeyModifiers.Control | KeyModifiers.Shift);
            PreviousBackground = Create("Previous Background", VirtualKey.Left, KeyModifiers.Control | KeyModifiers.Shift);
            // No default shortcut is given here for Open Clear Groups, Show Triggered
            // Announcement, Reveal In Library or Slide On Stage Screen.
            OpenClearGroups = Create("Open Clear Groups");
            // F3 to F9 map one-to-one, in order, to clearing the slide, media, props, audio,
            // messages and announcements, and to clearing to the logo.
            ClearSlide = Create("Clear Slide", VirtualKey.F3);
            ClearMedia = Create("Clear Media", VirtualKey.F4);
            ClearProps = Create("Clear Props", VirtualKey.F5);
            ClearAudio = Create("Clear Audio", VirtualKey.F6);
            ClearMessages = Create("Clear Messages", VirtualKey.F7);
            ClearAnnouncements = Create("Clear Announcements", VirtualKey.F8);
            ClearToLogo = Create("Clear To Logo", VirtualKey.F9);
            // Ctrl+Shift+T shows the triggered presentation, while the announcement counterpart is
            // given no key.
            ShowTriggeredPresentation = Create("Show Triggered Presentation", VirtualKey.T, KeyModifiers.Control | KeyModifiers.Shift);
            ShowTriggeredAnnouncement = Create("Show Triggered Announcement");
            RevealInLibrary = Create("Reveal In Library");
            SlideOnStageScreen = Create("Slide On Stage Screen");
        }

        public InputAction NewSlide { get; }
        public InputAction NextSlide { get; }
        public InputAction PreviousSlide { get; }
        public InputAction NextBackground { get; }
        public InputAction PreviousBackground { get; }
        public InputAction OpenClearGroups { get; }
        public InputAction ClearSlide { get; }
        public InputAction ClearMedia { get; }
        public InputAction ClearProps { get; }
        public InputAction ClearAudio { get; }
        public InputAction ClearMessages { get; }
        public InputAction ClearAnnouncements { get; }
        public InputAction ClearToLogo { get; }
        public InputAction ShowTriggeredPresentation { get; }
        public InputAction ShowTriggeredAnnouncement { get; }
        public InputAction RevealInLibrary { get; }
        public InputAction SlideOnStageScreen { get; }
    }
}
