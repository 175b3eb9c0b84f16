using Pro.Common.FileSystem;

namespace ProPresenter.DO.Sync
{
    /// <summary>What a sync did with one file, sent through the message service.</summary>
    public class SyncMessage
    {
        public SyncMessage(FileSyncResult result)
        {
            FileSyncResult = result;
        }

        public FileSyncResult FileSyncResult { get; }
    }

    public class FileSyncResult
    {
        public string FilePath { get; set; }

        public IOResult Status { get; set; }
    }
}
