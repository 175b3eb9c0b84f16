/*
 * Gives Import one shared instance, read once by Load from Import.json.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Import : SettingsFile<Import>
    {
        public static Import Settings { get; } = Load();
    }
}
