/*
 * Keeps the last preferences tab, reachable statically through the shared Settings instance, and
 * writes the file on each change.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Layout
    {
        private int _preferencesTab;

        /// <summary>The preferences tab last shown; raises PreferencesWindowSelectedTab too, saved when changed.</summary>
        public int PreferencesTab
        {
            get => _preferencesTab;
            set
            {
                if (SetValue(ref _preferencesTab, value, nameof(PreferencesTab)) && ReferenceEquals(this, Settings))
                {
                    // The static PreferencesWindowSelectedTab reads this same value, so its change
                    // is raised here too.
                    OnPropertyChanged(nameof(PreferencesWindowSelectedTab));
                    UpdateSettingsFile();
                }
            }
        }

        public static Layout Instance => Settings;

        /// <summary>
        /// Setting this goes through PreferencesTab on Settings, so it is raised and saved there.
        /// </summary>
        public static int PreferencesWindowSelectedTab { get => Settings.PreferencesTab; set => Settings.PreferencesTab = value; }
    }
}
