/*
 * Backs the controller's import and migration commands. It brings content over from a previous
 * version through a migration assistant dialog, and it handles manual imports of files, clipboard
 * text, PowerPoint files and media. Each handler opens a dialog or reads input, then builds a
 * MigrationProcess or ImportProcess and starts it. The ProCore instance, output configuration and
 * playlists it uses come from the CoreManager given to the constructor. The assistant dialog binds
 * the migration option flags through its DataContext, and they are read only when the user
 * confirms. The single MigrationProcess holds the library list that the dialog shows and that
 * ReplaceLibraryCommand edits.
 */
using System;
using System.Linq;

using Microsoft.Win32;

using Pro.Common.FileSystem;
using Pro.Common.Logging;
using Pro.DO;
using Pro.PPTViewer;
using Pro.Localization;
using Pro.UI;
using Pro.UI.Components;
using Pro.UI.DialogService;
using Pro.UI.Utility;

using ProPresenter.Controller;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Migration;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.PowerPoint;
using static ProPresenter.DO.Preferences.App;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.Import;
using ProPresenter.UI.Migration;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public class MigrationVM : Pro.Common.Components.NotifyPropertyChangedBase, IMigrationVM, System.ComponentModel.INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// All migration options start checked. They live on this instance, so choices made in the
        /// dialog remain when it is opened again.
        /// </summary>
        private bool _migrateLibraries = true;
        private bool _addToCloud = true;
        private bool _migratePlaylists = true;
        private bool _migrateMedia = true;
        private bool _migrateSettings = true;
        private OutputConfiguration _outputConfiguration;
        private bool _loggedInToCloud;

        #endregion Private Fields

        #region Public Properties

        public bool MigrateLibraries
        {
            get
            {
                return this._migrateLibraries;
            }
            set
            {
                this.SetValue<bool>("MigrateLibraries", ref this._migrateLibraries, value, null, null, false);
            }
        }

        public bool AddToCloud
        {
            get
            {
                return this._addToCloud;
            }
            set
            {
                this.SetValue<bool>("AddToCloud", ref this._addToCloud, value, null, null, false);
            }
        }

        public bool MigratePlaylists
        {
            get
            {
                return this._migratePlaylists;
            }
            set
            {
                this.SetValue<bool>("MigratePlaylists", ref this._migratePlaylists, value, null, null, false);
            }
        }

        public bool MigrateMedia
        {
            get
            {
                return this._migrateMedia;
            }
            set
            {
                this.SetValue<bool>("MigrateMedia", ref this._migrateMedia, value, null, null, false);
            }
        }

        public bool MigrateSettings
        {
            get
            {
                return this._migrateSettings;
            }
            set
            {
                this.SetValue<bool>("MigrateSettings", ref this._migrateSettings, value, null, null, false);
            }
        }

        public bool LoggedInToCloud
        {
            get
            {
                return this._loggedInToCloud;
            }
            set
            {
                this.SetValue<bool>("LoggedInToCloud", ref this._loggedInToCloud, value, null, null, false);
            }
        }

        /// <summary>
        /// Forwards to the one MigrationProcess, so the list the dialog binds to is the same one
        /// that RefreshFolders and ReplaceFolder update.
        /// </summary>
        public MigrationLibraryCollection Libraries => this._process.Libraries;

        public System.Windows.Input.ICommand ImportPresentationCommand
        {
            get
            {
                // Each read of a command property builds a new RelayCommand; none of them keeps
                // state between reads.
                return new RelayCommand(new Action(this.OnImportPresentationCommand));
            }
        }

        public System.Windows.Input.ICommand ImportFromClipboardCommand => new RelayCommand(this.OnImportFromClipboardCommand);

        public System.Windows.Input.ICommand ImportPowerPointCommand => new RelayCommand(this.OnImportPowerpointCommand);

        /// <summary>
        /// Enabled only while a visual playlist is active; the handler repeats the null check
        /// itself.
        /// </summary>
        public System.Windows.Input.ICommand ImportMediaCommand => new RelayCommand(this.OnImportMediaCommand, () => this._manager.ActiveVisualPlaylist != null);

        public System.Windows.Input.ICommand ImportFromPreviousVersionCommand => new RelayCommand(this.OnImportFromPreviousVersionCommand);

        public ICommand<MigrationLibrary> ReplaceLibraryCommand
        {
            get
            {
                // Rejects a null library, so the replace handler always gets an entry to swap.
                return new RelayCommand<MigrationLibrary>(this.OnReplaceLibraryCommand, m => m != null);
            }
        }

        #endregion Public Properties

        #region Constructors

        public MigrationVM(CoreManager manager)
        {
            // The output configuration is captured once here and passed to every migration this
            // instance starts.
            _outputConfiguration = manager.OutputConfiguration;
            _manager             = manager;
            _proCore             = manager.ProCore;
        }

        #endregion Constructors

        #region Private Fields

        private readonly MigrationProcess       _process = new MigrationProcess();
        private readonly ProPresenterCore.ProCore.Interop.ProCoreInstance _proCore;
        private readonly CoreManager _manager;

        #endregion Private Fields

        #region Private Methods

        #region Migration assistant

        private void OnImportFromPreviousVersionCommand()
        {
            // Refreshed before Pro6Available is read, so both the availability check and the
            // library list shown in the dialog use current data.
            this._process.RefreshFolders();
            if (this._process.Pro6Available)
            {
                var dialog = new MigrationAssistantDialog()
                {
                    DataContext           = this,
                    ReplaceLibraryCommand = this.ReplaceLibraryCommand,
                };
                // Only a true result from ShowDialog starts the migration; cancelling or closing
                // leaves everything unchanged.
                if (dialog.ShowDialog() == true)
                {
                    // Audience and stage outputs are hidden before the migration starts.
                    _manager.HideAudienceScreens();
                    _manager.HideStageScreens();

                    // The cloud and playlist options count only when libraries are migrated too:
                    // with MigrateLibraries false and AddToCloud true, the first argument is
                    // false. MigrateMedia is passed as both the fourth and the fifth argument.
                    this._process.StartMigration(
                    this.MigrateLibraries && this.AddToCloud,
                    this.MigrateLibraries && this.MigratePlaylists,
                    this.MigrateMedia,
                    this.MigrateMedia,
                    this.MigrateSettings, this._proCore, this._outputConfiguration);
                }
            }
            else
            {
                MessageDialogService.ShowAlert(LocalizedStrings.Get("IMPORT_MIGRATION_ALERT_info"));
            }
        }

        private void OnReplaceLibraryCommand(MigrationLibrary folderToReplace)
        {
            // If the folder picker is cancelled, the library entry stays as it was.
            if (DialogHelper.SelectFolderPath(out string path))
            {
                this._process.Libraries.ReplaceFolder(folderToReplace, path);
            }
        }

        #endregion Migration assistant

        #region Manual Import

        private void OnImportPresentationCommand()
        {
            ImportFiles(FileFilters.ImportableFileFilter);
        }
        private void ImportFiles(string fileFilter)
        {
            // Several files may be chosen at once, and the filter decides which kinds are offered,
            // so this helper serves both presentation and PowerPoint imports.
            OpenFileDialog dialog = new OpenFileDialog()
            {
                Multiselect = true,
                Filter      = fileFilter,
            };
            if (dialog.ShowDialog() == true && dialog.FileNames.Any())
            {
                // Imported items go to the library playlist that is active when the dialog closes.
                new ProPresenter.DO.Import.ImportProcess(dialog.FileNames, _proCore)
                {
                    SelectedPlaylist = _manager.ActiveLibraryPlaylist,
                }.StartImport();
            }
        }

        private void OnImportFromClipboardCommand()
        {
            string clipboardText = System.Windows.Clipboard.GetText();

            if (!string.IsNullOrEmpty(clipboardText))
            {
                string singleTextLine;
                // Only the first line of the clipboard text is read, to build a short title; the
                // full text is still passed as the content.
                using (System.IO.StringReader reader = new System.IO.StringReader(clipboardText))
                {
                    string singleLine = reader.ReadLine();
                    // A first line of 30 characters or fewer is kept as is; a longer one is cut to
                    // its first 30 characters and trimmed. For example, a 45-character line whose
                    // 30th character is a space yields 29 characters.
                    singleTextLine = (singleLine.Length <= 30 ? singleLine : singleLine?.Substring(0, 30)?.Trim());
                }
                var request = new MemoryImportRequest(singleTextLine, clipboardText, null, null, null, ProPresenter.DO.Import.ImportSource.Clipboard);

                new ProPresenter.DO.Import.ImportProcess(request, _proCore)
                {
                    SelectedPlaylist = _manager.ActiveLibraryPlaylist,
                }.StartImport();
            }
            else
            {
                // Empty or missing clipboard text shows an alert and imports nothing.
                MessageDialogService.ShowAlert(LocalizedStrings.Get("IMPORT_ERROR_CLIPBOARD_DOES_NOT_CONTAIN_TEXT_info"));
            }
        }

        private void OnImportPowerpointCommand()
        {
            // Files are offered only once PowerPoint or a usable viewer is found.
            if (CanImportPowerPoint())
            {
                ImportFiles(FileFilters.AllPowerPointFilter);
            }
        }

        private bool CanImportPowerPoint()
        {
            // An installed PowerPoint is enough; the viewer prompt below runs only without it.
            if (PowerPointHelper.IsPowerPointInstalled())
            {
                return true;
            }
            LocatePPTViewerDialog locatePPtViewerDialog = new LocatePPTViewerDialog()
            {
                DownloadUrl = "https://downloads.example/pc/PowerPointViewer.exe"
            };

            // Loops while the stored viewer path is invalid. Each pass shows the locate dialog:
            // cancelling leaves the loop, and an invalid choice shows the dialog again.
            while (!ViewerFinder.IsValidViewer(Settings.PPTViewerInstallPath))
            {
                if (!MessageDialogService.ShowSimpleContent(string.Empty, locatePPtViewerDialog))
                {
                    break;
                }

                // The chosen path is saved before it is checked, so an invalid path also stays in
                // Settings.
                Settings.PPTViewerInstallPath = locatePPtViewerDialog.InstallPath;
                if (ViewerFinder.IsValidViewer(Settings.PPTViewerInstallPath))
                {
                    return true;
                }
            }
            // Cancelling the locate dialog ends here with false.
            return false;
        }

        private void OnImportMediaCommand()
        {
            // The target is read before the file dialog opens and the callbacks below capture it,
            // so imported media go to this playlist even if another one becomes active meanwhile.
            var targetPlaylist = _manager.ActiveVisualPlaylist;
            if (targetPlaylist == null)
            {
                return;
            }

            // Smart playlists are refused with an alert before any file is chosen.
            if (targetPlaylist.Type == PlaylistType.Smart)
            {
                MessageDialogService.ShowAlert(LocalizedStrings.Get("PLAYLIST_GLOBAL_ALERT_SMART_PLAYLIST_IMPORT_message"));
                return;
            }

            OpenFileDialog dialog = new OpenFileDialog()
            {
                Multiselect = true,
                Filter      = FileFilters.VisualOnlyFilter,
            };
            if (dialog.ShowDialog() == true && dialog.FileNames.Any())
            {
                // Each chosen file becomes its own FileImportRequest, whose callback passes the
                // imported item to the target playlist's ImportMedia. Unlike the other imports, no
                // SelectedPlaylist is set.
                new ProPresenter.DO.Import.ImportProcess(dialog.FileNames.Select((f) => new FileImportRequest(f, (o, n) => targetPlaylist.ImportMedia(n))).ToArray(), _proCore).StartImport();
            }
        }

        #endregion Manual Import
        #endregion Private Methods
    }
}
