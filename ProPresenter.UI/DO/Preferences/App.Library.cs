/*
 * Remembers the library selection: the chosen cue, playlist, library name and new-presentation
 * template. These setters only call SetValue and never write the settings file themselves, so a
 * change here is not written to disk by the setter.
 */
using System;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private Guid _selectedCueID;
        private Guid _selectedPlaylistID;
        /// <summary>
        /// Starts empty rather than null; the setter does not coerce null, so null can still be
        /// assigned.
        /// </summary>
        private string _selectedLibraryName = string.Empty;
        private Guid _selectedNewPresentationTemplateID;

        /// <summary>The selected library or playlist item, kept for the next start.</summary>
        public Guid SelectedCueID
        {
            get => _selectedCueID;
            set => SetValue(ref _selectedCueID, value, nameof(SelectedCueID));
        }

        public Guid SelectedPlaylistID
        {
            get => _selectedPlaylistID;
            set => SetValue(ref _selectedPlaylistID, value, nameof(SelectedPlaylistID));
        }

        public string SelectedLibraryName
        {
            get => _selectedLibraryName;
            set => SetValue(ref _selectedLibraryName, value, nameof(SelectedLibraryName));
        }

        public Guid SelectedNewPresentationTemplateID
        {
            get => _selectedNewPresentationTemplateID;
            set => SetValue(ref _selectedNewPresentationTemplateID, value, nameof(SelectedNewPresentationTemplateID));
        }
    }
}
