/*
 * Holds the General settings for analytics, crash reporting and the program's language, each kept
 * in a field with a default and set through SetValue under its property's name.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class General
    {
        /// <summary>
        /// Analytics and crash reporting start on, and the language starts as "Default"; a settings
        /// file that lacks a value leaves that value at its default.
        /// </summary>
        private bool _enableAnalytics = true;
        private bool _enableCrashReporting = true;
        private string _selectedLanguage = "Default";

        public bool EnableAnalytics
        {
            get => _enableAnalytics;
            set => SetValue(ref _enableAnalytics, value, nameof(EnableAnalytics));
        }

        public bool EnableCrashReporting
        {
            get => _enableCrashReporting;
            set => SetValue(ref _enableCrashReporting, value, nameof(EnableCrashReporting));
        }

        /// <summary>The English name of the language of the program's strings; "Default" for the system's.</summary>
        public string SelectedLanguage
        {
            get => _selectedLanguage;
            set => SetValue(ref _selectedLanguage, value, nameof(SelectedLanguage));
        }
    }
}
