/*
 * Yields the folder names to sync, in a fixed order, from the Sync settings flags. The settings
 * are read on each enumeration, so a later enumeration can give a different list.
 */
using System.Collections.Generic;
using static ProPresenter.DO.Preferences.Sync;

namespace ProPresenter.DO.Sync.Local
{
    /// <summary>The folders (relative to the base folder and to the sync folder) that the Sync settings include.</summary>
    public class SyncDataProvider
    {
        public IEnumerable<string> Folders
        {
            get
            {
                if (Settings.LocalSyncIncludeLibraryDoc)
                {
                    yield return "Libraries";
                }
                if (Settings.LocalSyncIncludePlaylists)
                {
                    yield return "Playlists";
                }
                if (Settings.LocalSyncIncludeTemplates)
                {
                    // The templates flag maps to the Themes folder.
                    yield return "Themes";
                }
                if (Settings.LocalSyncIncludeMedia)
                {
                    yield return "Media";
                }
                if (Settings.LocalSyncIncludeUserData)
                {
                    // Same flag under which LocalFileRepository saves the output configuration
                    // before listing.
                    yield return "Configuration";
                }
            }
        }
    }
}
