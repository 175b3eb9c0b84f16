/*
 * Exposes one shared Advanced instance, loaded once when the class is first used.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Advanced : SettingsFile<Advanced>
    {
        public static Advanced Settings { get; } = Load();
    }
}
