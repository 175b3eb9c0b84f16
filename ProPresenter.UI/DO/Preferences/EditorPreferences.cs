/*
 * Creates the shared EditorPreferences instance once, through Load.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class EditorPreferences : SettingsFile<EditorPreferences>
    {
        public static EditorPreferences Settings { get; } = Load();
    }
}
