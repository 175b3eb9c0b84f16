using System.Windows.Input;
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The View actions, with their default shortcuts.</summary>
    public class ViewMenuGroup : InputActionGroupBase
    {
        public ViewMenuGroup()
            : base("View")
        {
            Show = Create("Show", VirtualKey.D1, ModifierKeys.Control);
            ShowPresentationEditor = Create("Show Presentation Editor", VirtualKey.D2, ModifierKeys.Control);
            ShowReflowEditor = Create("Show Reflow Editor", VirtualKey.D3, ModifierKeys.Control);
            ShowBibles = Create("Show Bibles", VirtualKey.B, ModifierKeys.Control);
            TogglePresentationEditor = Create("Toggle Presentation Editor", VirtualKey.E, ModifierKeys.Control);
            ToggleReflowEditor = Create("Toggle Reflow Editor", VirtualKey.E, ModifierKeys.Control | ModifierKeys.Shift);
            ToggleBibles = Create("Toggle Bibles", VirtualKey.B, ModifierKeys.Control | ModifierKeys.Shift);
            ContinuousPlaylist = Create("Continuous Playlist");
            AudioBin = Create("Audio Bin", VirtualKey.A, ModifierKeys.Control | ModifierKeys.Alt);
            Stage = Create("Stage", VirtualKey.S, ModifierKeys.Control | ModifierKeys.Alt);
            Timers = Create("Timers", VirtualKey.T, ModifierKeys.Control | ModifierKeys.Alt);
            Messages = Create("Messages", VirtualKey.M, ModifierKeys.Control | ModifierKeys.Alt);
            Props = Create("Props", VirtualKey.P, ModifierKeys.Control | ModifierKeys.Alt);
            Macros = Create("Macros", VirtualKey.K, ModifierKeys.Control | ModifierKeys.Alt);
            PlanningCenter = Create("Planning Center");
            ToggleMediaBin = Create("Toggle Media Bin", VirtualKey.D, ModifierKeys.Control | ModifierKeys.Alt);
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
