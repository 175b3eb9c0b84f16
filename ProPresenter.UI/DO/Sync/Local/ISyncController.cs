using System;

namespace ProPresenter.DO.Sync.Local
{
    /// <summary>Syncs this machine's documents with the sync folder.</summary>
    public interface ISyncController
    {
        event Action Completed;

        /// <summary>Copies up to the folder (up) or down from it; files already there are replaced only when asked.</summary>
        void Sync(bool up, bool replaceFiles);
    }
}
