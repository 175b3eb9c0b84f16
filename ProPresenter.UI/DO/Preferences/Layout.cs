/*
 * Gives Layout one shared instance, the only one whose setters save back.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Layout : SettingsFile<Layout>
    {
        public static Layout Settings { get; } = Load();
    }
}
