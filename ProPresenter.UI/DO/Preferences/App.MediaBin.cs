/*
 * Remembers the media bin's selected playlist; the setter writes the settings file only when
 * SetValue reports a change and this instance is the shared Settings.
 */
using System;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private Guid _selectedMediaPlaylist;

        /// <summary>The media bin's selected playlist; saved when changed.</summary>
        public Guid SelectedMediaPlaylist
        {
            get => _selectedMediaPlaylist;
            set
            {
                if (SetValue(ref _selectedMediaPlaylist, value, nameof(SelectedMediaPlaylist)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }
    }
}
