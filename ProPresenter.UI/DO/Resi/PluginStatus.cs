/*
 * The install and run states of the plugin, reported by IResiPlugin.PluginStatus.
 */
namespace ProPresenter.DO.Resi
{
    public enum PluginStatus
    {
        NotInstalled,
        Installed,
        Running,
        Removed
    }
}
