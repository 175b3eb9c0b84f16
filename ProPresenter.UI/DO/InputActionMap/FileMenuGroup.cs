/*
 * Declares the File group's actions for creating, importing, exporting and printing. Five of them
 * get default Ctrl chords, and the rest are created without a key, so they start with no shortcut
 * until the key mapping stores one the user assigned.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The File actions, with their default shortcuts.</summary>
    public class FileMenuGroup : InputActionGroupBase
    {
        public FileMenuGroup()
            : base("File")
        {
            NewPresentation = Create("New Presentation", VirtualKey.N, KeyModifiers.Control);
            // Shift is the only difference from New Presentation's Ctrl+N, so both chords share
            // the N key.
            NewPlaylist = Create("New Playlist", VirtualKey.N, KeyModifiers.Control | KeyModifiers.Shift);
            NewLibrary = Create("New Library");
            ImportFile = Create("Import File", VirtualKey.I, KeyModifiers.Control);
            // These import entries pass no key, so no default gesture is given here.
            ImportTextFromClipboard = Create("Import Text From Clipboard");
            ImportPowerPoint = Create("Import Power Point");
            ImportMultiTracks = Create("Import Multi Tracks");
            ImportSongSelect = Create("Import Song Select");
            // Shift is again the only difference, which keeps media import apart from Import
            // File's Ctrl+I.
            ImportMedia = Create("Import Media", VirtualKey.I, KeyModifiers.Control | KeyModifiers.Shift);
            ImportProLibrary = Create("Import Pro Library");
            ExportPresentation = Create("Export Presentation");
            ExportPresentationBundle = Create("Export Presentation Bundle");
            ExportText = Create("Export Text");
            ExportSlideImages = Create("Export Slide Images");
            ExportPlaylist = Create("Export Playlist");
            ExportThemes = Create("Export Themes");
            Print = Create("Print", VirtualKey.P, KeyModifiers.Control);
        }

        /// <summary>
        /// Each property is get-only and assigned once in the constructor, so it always returns the
        /// instance built there.
        /// </summary>
        public InputAction NewPresentation { get; }
        public InputAction NewPlaylist { get; }
        public InputAction NewLibrary { get; }
        public InputAction ImportFile { get; }
        public InputAction ImportTextFromClipboard { get; }
        public InputAction ImportPowerPoint { get; }
        public InputAction ImportMultiTracks { get; }
        public InputAction ImportSongSelect { get; }
        public InputAction ImportMedia { get; }
        public InputAction ImportProLibrary { get; }
        public InputAction ExportPresentation { get; }
        public InputAction ExportPresentationBundle { get; }
        public InputAction ExportText { get; }
        public InputAction ExportSlideImages { get; }
        public InputAction ExportPlaylist { get; }
        public InputAction ExportThemes { get; }
        public InputAction Print { get; }
    }
}
