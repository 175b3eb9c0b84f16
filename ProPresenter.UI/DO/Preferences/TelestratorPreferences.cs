/*
 * Gives TelestratorPreferences one shared instance, read once by Load.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class TelestratorPreferences : SettingsFile<TelestratorPreferences>
    {
        public static TelestratorPreferences Settings { get; } = Load();
    }
}
