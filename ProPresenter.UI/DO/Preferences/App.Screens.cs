/*
 * Remembers which screen the preview shows, as a Guid that is empty until chosen; the setter saves
 * only on a real change to the shared Settings instance.
 */
using System;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private Guid _selectedPreviewScreenID;

        /// <summary>The screen the preview shows; saved when changed.</summary>
        public Guid SelectedPreviewScreenID
        {
            get => _selectedPreviewScreenID;
            set
            {
                if (SetValue(ref _selectedPreviewScreenID, value, nameof(SelectedPreviewScreenID)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }
    }
}
