/*
 * Creates the shared App preferences instance once, through Load.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class App : SettingsFile<App>
    {
        public static App Settings { get; } = Load();
    }
}
