/*
 * Creates the shared Display instance once, through Load.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Display : SettingsFile<Display>
    {
        public static Display Settings { get; } = Load();
    }
}
