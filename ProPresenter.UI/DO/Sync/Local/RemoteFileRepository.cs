/*
 * Roots the file repository at the sync folder in the Sync settings, read anew on each access.
 */
namespace ProPresenter.DO.Sync.Local
{
    /// <summary>The sync folder (Sync.Settings.LocalSyncSource).</summary>
    public class RemoteFileRepository : FileRepository
    {
        public RemoteFileRepository(SyncDataProvider provider) : base(provider)
        {
        }

        public override string Root => Preferences.Sync.Settings.LocalSyncSource;
    }
}
