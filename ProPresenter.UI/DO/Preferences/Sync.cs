/*
 * Gives Sync one shared instance, read once by Load from Sync.json.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Sync : SettingsFile<Sync>
    {
        public static Sync Settings { get; } = Load();
    }
}
