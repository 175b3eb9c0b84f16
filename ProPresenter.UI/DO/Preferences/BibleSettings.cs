/*
 * Creates the shared BibleSettings instance once, through Load.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class BibleSettings : SettingsFile<BibleSettings>
    {
        public static BibleSettings Settings { get; } = Load();
    }
}
