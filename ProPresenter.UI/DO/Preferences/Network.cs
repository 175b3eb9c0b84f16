/*
 * Gives Network one shared instance, read once by Load from Network.json.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class Network : SettingsFile<Network>
    {
        public static Network Settings { get; } = Load();
    }
}
