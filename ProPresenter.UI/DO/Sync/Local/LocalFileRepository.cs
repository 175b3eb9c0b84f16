using System.Collections.Generic;

namespace ProPresenter.DO.Sync.Local
{
    /// <summary>This machine's documents under the base folder; the screen configuration is written before it is read.</summary>
    public class LocalFileRepository : FileRepository
    {
        private readonly Controller.OutputConfiguration _outputConfiguration;

        public LocalFileRepository(SyncDataProvider provider, Controller.OutputConfiguration outputConfiguration) : base(provider)
        {
            _outputConfiguration = outputConfiguration;
        }

        public override string Root => CommonPaths.Base;

        public override IEnumerable<string> GetFiles()
        {
            if (Preferences.Sync.Settings.LocalSyncIncludeUserData)
            {
                _outputConfiguration?.Save();
            }
            return base.GetFiles();
        }
    }
}
