/*
 * Gives General one shared instance, read once by Load, with defaults when the file is missing or
 * can't be read.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class General : SettingsFile<General>
    {
        public static General Settings { get; } = Load();
    }
}
