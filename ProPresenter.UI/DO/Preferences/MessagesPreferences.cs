/*
 * Gives MessagesPreferences one shared instance, read once by Load.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class MessagesPreferences : SettingsFile<MessagesPreferences>
    {
        public static MessagesPreferences Settings { get; } = Load();
    }
}
