/*
 * Keeps the Sync tab's source folder, the kinds of content a sync includes, its direction and
 * whether it replaces files, each set through SetValue with a default.
 */
namespace ProPresenter.DO.Preferences
{
    /// <summary>The Sync tab: the shared folder, what is synced and which way.</summary>
    public partial class Sync
    {
        /// <summary>
        /// Empty, not null, until a folder is set, so callers can test its length without a null
        /// check.
        /// </summary>
        private string _localSyncSource = string.Empty;
        /// <summary>
        /// The library, playlists and templates are included by default; media and user data are
        /// left out.
        /// </summary>
        private bool _localSyncIncludeLibraryDoc = true;
        private bool _localSyncIncludePlaylists = true;
        private bool _localSyncIncludeTemplates = true;
        private bool _localSyncIncludeMedia;
        private bool _localSyncIncludeUserData;
        /// <summary>
        /// Down starts on and up starts off; they are two separate flags, so nothing here keeps
        /// them from being both on or both off.
        /// </summary>
        private bool _localSyncDown = true;
        private bool _localSyncUp;
        /// <summary>
        /// Replacing files starts off.
        /// </summary>
        private bool _replaceFiles;

        public string LocalSyncSource { get => _localSyncSource; set => SetValue(ref _localSyncSource, value, nameof(LocalSyncSource)); }
        public bool LocalSyncIncludeLibraryDoc { get => _localSyncIncludeLibraryDoc; set => SetValue(ref _localSyncIncludeLibraryDoc, value, nameof(LocalSyncIncludeLibraryDoc)); }
        public bool LocalSyncIncludePlaylists { get => _localSyncIncludePlaylists; set => SetValue(ref _localSyncIncludePlaylists, value, nameof(LocalSyncIncludePlaylists)); }
        public bool LocalSyncIncludeTemplates { get => _localSyncIncludeTemplates; set => SetValue(ref _localSyncIncludeTemplates, value, nameof(LocalSyncIncludeTemplates)); }
        public bool LocalSyncIncludeMedia { get => _localSyncIncludeMedia; set => SetValue(ref _localSyncIncludeMedia, value, nameof(LocalSyncIncludeMedia)); }
        public bool LocalSyncIncludeUserData { get => _localSyncIncludeUserData; set => SetValue(ref _localSyncIncludeUserData, value, nameof(LocalSyncIncludeUserData)); }

        /// <summary>Sync down (from the folder to this machine); with LocalSyncUp, the direction radio pair.</summary>
        public bool LocalSyncDown { get => _localSyncDown; set => SetValue(ref _localSyncDown, value, nameof(LocalSyncDown)); }
        public bool LocalSyncUp { get => _localSyncUp; set => SetValue(ref _localSyncUp, value, nameof(LocalSyncUp)); }
        public bool ReplaceFiles { get => _replaceFiles; set => SetValue(ref _replaceFiles, value, nameof(ReplaceFiles)); }
    }
}
