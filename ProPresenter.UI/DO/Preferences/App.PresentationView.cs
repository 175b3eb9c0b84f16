/*
 * Keeps the advanced foreground transition, null until set; as with the other presentation
 * settings, a real change on the shared Settings instance rewrites the settings file.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private Pro.SerializationInterop.AlraDor.Transition _globalForegroundAdvancedTransition;

        public Pro.SerializationInterop.AlraDor.Transition GlobalForegroundAdvancedTransition
        {
            get => _globalForegroundAdvancedTransition;
            set
            {
                if (SetValue(ref _globalForegroundAdvancedTransition, value, nameof(GlobalForegroundAdvancedTransition)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }
    }
}
