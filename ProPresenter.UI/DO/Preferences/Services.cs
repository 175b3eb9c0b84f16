/*
 * Gives Services one shared instance, read once by Load from Services.json.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Services : SettingsFile<Services>
    {
        public static Services Settings { get; } = Load();
    }
}
