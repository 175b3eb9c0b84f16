/*
 * Exposes the local folder sync preferences as bindable properties that read and write the shared
 * Sync settings object directly, so the view model keeps no copy of its own values. The
 * constructor pairs each settings property name with its wrapper and routes Settings change events
 * through RaiseLinkedValues, so edits made elsewhere can reach the view. Running a sync passes the
 * current direction flags to the injected sync controller. The controller's Completed event
 * re-resolves library directories when down sync is on.
 */
using System;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.UI.Components;
using Pro.UI.Utility;
using static ProPresenter.DO.DataVault;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Sync.Local;
using ProPresenter.UI.ViewModels.Preferences;
using static ProPresenter.DO.Preferences.Sync;

namespace ProPresenter.ViewModels.Preferences
{
    public class LocalSyncPreferenceVM : LinkedNotifyPropertyChangedBase, ILocalSyncPreferenceVM
    {
        #region Public Properties

        public ISyncController SyncController { get; }

        public string Source
        {
            get => Settings.LocalSyncSource;
            set => Settings.LocalSyncSource = value;
        }

        public bool IncludeLibraries
        {
            get => Settings.LocalSyncIncludeLibraryDoc;
            set => Settings.LocalSyncIncludeLibraryDoc = value;
        }

        public bool IncludePlaylists
        {
            get => Settings.LocalSyncIncludePlaylists;
            set => Settings.LocalSyncIncludePlaylists = value;
        }

        public bool IncludeThemes
        {
            get => Settings.LocalSyncIncludeTemplates;
            set => Settings.LocalSyncIncludeTemplates = value;
        }

        public bool IncludeMedia
        {
            get => Settings.LocalSyncIncludeMedia;
            set => Settings.LocalSyncIncludeMedia = value;
        }

        public bool IncludeConfiguration
        {
            get => Settings.LocalSyncIncludeUserData;
            set => Settings.LocalSyncIncludeUserData = value;
        }

        public bool SyncDown
        {
            get => Settings.LocalSyncDown;
            set => Settings.LocalSyncDown = value;
        }

        public bool SyncUp
        {
            get => Settings.LocalSyncUp;
            set => Settings.LocalSyncUp = value;
        }

        public bool ReplaceFiles
        {
            get => Settings.ReplaceFiles;
            set => Settings.ReplaceFiles = value;
        }

        #endregion Public Properties

        #region Public Commands

        /// <summary>
        /// Both command properties build a new RelayCommand on every read, so each binding gets its
        /// own instance.
        /// </summary>
        public ICommand AddSourceCommand => new RelayCommand(OnAddSourceCommand);
        /// <summary>
        /// Sync is allowed only when Source is non-empty and names a folder that exists on disk;
        /// the file system is queried each time the predicate runs.
        /// </summary>
        public ICommand SyncCommand => new RelayCommand(OnSyncCommand, () => !String.IsNullOrEmpty(Source) && System.IO.Directory.Exists(Source));

        #endregion Public Commands

        #region Constructor

        public LocalSyncPreferenceVM(ISyncController syncController)
        {
            SyncController = syncController;
            // Each pair maps a settings property name to the wrapper that exposes it, so a change
            // reported for LocalSyncIncludeTemplates can be raised as IncludeThemes.
            LinkProperties(nameof(Sync.Settings.LocalSyncSource), nameof(Source));
            LinkProperties(nameof(Sync.Settings.LocalSyncIncludeLibraryDoc), nameof(IncludeLibraries));
            LinkProperties(nameof(Sync.Settings.LocalSyncIncludePlaylists), nameof(IncludePlaylists));
            LinkProperties(nameof(Sync.Settings.LocalSyncIncludeTemplates), nameof(IncludeThemes));
            LinkProperties(nameof(Sync.Settings.LocalSyncIncludeMedia), nameof(IncludeMedia));
            LinkProperties(nameof(Sync.Settings.LocalSyncIncludeUserData), nameof(IncludeConfiguration));
            LinkProperties(nameof(Sync.Settings.LocalSyncDown), nameof(SyncDown));
            LinkProperties(nameof(Sync.Settings.LocalSyncUp), nameof(SyncUp));
            LinkProperties(nameof(Sync.Settings.ReplaceFiles), nameof(ReplaceFiles));
            Settings.PropertyChanged += RaiseLinkedValues;
            SyncController.Completed += SyncController_Completed;
        }

        #endregion Constructor

        #region Event Handlers

        private void OnSyncCommand()
        {
            // The first argument is false only for down-only sync: SyncUp false and SyncDown true
            // gives false, while up-only, both or neither gives true.
            SyncController.Sync(SyncUp || !SyncDown, Settings.ReplaceFiles);
        }

        /// <summary>
        /// SyncDown is read when the sync finishes, not when it starts, so a toggle made during a
        /// running sync decides whether libraries are re-resolved.
        /// </summary>
        private void SyncController_Completed()
        {
            // Refresh libraries if down sync
            if (SyncDown)
            {
                LibraryCollection.ResolveDirectories();
            }
        }

        private void OnAddSourceCommand()
        {
            // If the folder picker is cancelled, Source keeps its previous value.
            if (DialogHelper.SelectFolderPath(out var path))
            {
                Source = path;
            }
        }

        #endregion Event Handlers
    }
}
