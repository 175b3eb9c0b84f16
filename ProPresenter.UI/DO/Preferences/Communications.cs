/*
 * Creates the shared Communications instance once, through Load.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Communications : SettingsFile<Communications>
    {
        public static Communications Settings { get; } = Load();
    }
}
