/*
 * Keeps whether the media bin is collapsed and writes each change of it straight to the settings
 * file.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Layout
    {
        private bool _mediaLibraryCollapsed;

        /// <summary>Whether the media bin is hidden; saved when changed.</summary>
        public bool MediaLibraryCollapsed
        {
            get => _mediaLibraryCollapsed;
            set
            {
                // The file is written only when the value really changes on the shared Settings
                // instance; on any other Layout instance the value changes but nothing is written.
                if (SetValue(ref _mediaLibraryCollapsed, value, nameof(MediaLibraryCollapsed)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }
    }
}
