/*
 * Declares the "ProPresenter Actions" group: read-only InputAction properties for slides, themes,
 * playlists and the media inspector, all assigned once in the constructor from the base class's
 * Create. Only two of the thirteen actions are given a default shortcut.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The ProPresenter Actions actions, with their default shortcuts.</summary>
    public class ProPresenterGroup : InputActionGroupBase
    {
        /// <summary>
        /// Each Create call receives the action's name, and optionally a key with modifiers that
        /// becomes the default shortcut; the rest are created from the name alone.
        /// </summary>
        public ProPresenterGroup()
            : base("ProPresenter Actions")
        {
            ConfigureGroupHotkey = Create("Configure Group Hotkey");
            // Default shortcut Shift+Right arrow.
            NextSlideWithSuppression = Create("Next Slide With Suppression", VirtualKey.Right, KeyModifiers.Shift);
            RefreshPCOPlaylist = Create("Refresh PCOPlaylist");
            ConvertPCOPlaylist = Create("Convert PCOPlaylist");
            NewPCOPlaylist = Create("New PCOPlaylist");
            OpenPCOAttachmentManager = Create("Open PCOAttachment Manager");
            NewTheme = Create("New Theme");
            EditTheme = Create("Edit Theme");
            DeleteTheme = Create("Delete Theme");
            AddSelectionToNewTheme = Create("Add Selection To New Theme");
            AddSelectionToTheme = Create("Add Selection To Theme");
            OpenMediaInspector = Create("Open Media Inspector");
            // Default shortcut Ctrl+Return.
            AddSelectedCuesToPlaylist = Create("Add Selected Cues To Playlist", VirtualKey.Return, KeyModifiers.Control);
        }

        /// <summary>
        /// Get-only, so the instances stay fixed after construction.
        /// </summary>
        public InputAction ConfigureGroupHotkey { get; }
        public InputAction NextSlideWithSuppression { get; }
        public InputAction RefreshPCOPlaylist { get; }
        public InputAction ConvertPCOPlaylist { get; }
        public InputAction NewPCOPlaylist { get; }
        public InputAction OpenPCOAttachmentManager { get; }
        public InputAction NewTheme { get; }
        public InputAction EditTheme { get; }
        public InputAction DeleteTheme { get; }
        public InputAction AddSelectionToNewTheme { get; }
        public InputAction AddSelectionToTheme { get; }
        public InputAction OpenMediaInspector { get; }
        public InputAction AddSelectedCuesToPlaylist { get; }
    }
}
