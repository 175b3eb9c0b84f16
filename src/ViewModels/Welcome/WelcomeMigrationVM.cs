/*
 * Runs the welcome-screen migration of earlier library data through a MigrationProcess that this
 * view model owns. Four option flags, all true by default, choose what StartMigration copies.
 * Status moves from Uninitiated to Migrating, then to Completed when the process raises
 * MigrateComplete, or back to Uninitiated when Complete is called again during a run. Changes to
 * the process's percentage and to each library's ShouldImport reach ImportProgress and
 * CanMigrateLibraryPlaylists through linked property names.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO.Migration;
using ProPresenter.DO.Web;
using ProPresenter.UI.Welcome;
using ProPresenter.UI.ViewModels.Welcome;

namespace ProPresenter.ViewModels.Welcome
{
    public class WelcomeMigrationVM : LinkedNotifyPropertyChangedBase, IWelcomeMigrationVM
    {
        #region Fields

        readonly CoreManager _manager;
        bool _playlists = true;
        bool _mediaBin = true;
        bool _audioBin = true;
        bool _settingsSupportFiles = true;
        MigrationStatus _migrationStatus;
        readonly MigrationProcess _process = new MigrationProcess();

        #endregion

        #region Properties

        public MigrationLibraryCollection Libraries => _process.Libraries;

        public bool Playlists
        {
            get => _playlists;
            set => SetValue(nameof(Playlists), ref _playlists, value);
        }

        public bool MediaBin
        {
            get => _mediaBin;
            set => SetValue(nameof(MediaBin), ref _mediaBin, value);
        }

        public bool AudioBin
        {
            get => _audioBin;
            set => SetValue(nameof(AudioBin), ref _audioBin, value);
        }

        public bool SettingsSupportFiles
        {
            get => _settingsSupportFiles;
            set => SetValue(nameof(SettingsSupportFiles), ref _settingsSupportFiles, value);
        }

        public MigrationStatus Status
        {
            get => _migrationStatus;
            set => SetValue(nameof(Status), ref _migrationStatus, value);
        }

        public double ImportProgress => _process.CompletedPercentage;

        public bool IsPro6Available => _process.Pro6Available;

        public bool CanMigrateLibraryPlaylists => Libraries.Any(l => l.ShouldImport);

        public ICommand MigrationHelpCommand => new RelayCommand(OnMigrationHelpCommand);

        #endregion

        #region Constructor

        public WelcomeMigrationVM(CoreManager manager)
        {
            _manager = manager;

            // RaiseLinkedValues maps a change of the first named property on a source object to a
            // change notification for the second property on this view model.
            LinkProperties(nameof(MigrationProcess.CompletedPercentage), nameof(ImportProgress));
            LinkProperties(nameof(MigrationLibrary.ShouldImport), nameof(CanMigrateLibraryPlaylists));

            _process.PropertyChanged += RaiseLinkedValues;
            // Libraries added to or removed from the collection gain or lose the RaiseLinkedValues
            // handler.
            _process.Libraries.CollectionChanged += Libraries_CollectionChanged;
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Resets the status and rescans folders; Libraries is announced only when the process
        /// reports an available source.
        /// </summary>
        public void Initialize()
        {
            Status = MigrationStatus.Uninitiated;
            _process.RefreshFolders();

            if (_process.Pro6Available)
            {
                OnPropertyChanged(nameof(Libraries));
            }
        }

        public void Complete()
        {
            // Calling Complete during a run aborts it instead of starting another, and returns
            // Status to Uninitiated.
            if (Status == MigrationStatus.Migrating)
            {
                _process.AbortMigration();
                Status = MigrationStatus.Uninitiated;
                return;
            }

            // The handler detaches itself when it runs.
            _process.MigrateComplete += ImportProcess_MigrateComplete;

            Status = MigrationStatus.Migrating;

            // Audience and stage screens are hidden before the migration starts.
            _manager.HideAudienceScreens();
            _manager.HideStageScreens();

            _process.StartMigration(false, Playlists, MediaBin, AudioBin, SettingsSupportFiles, _manager.ProCore, _manager.OutputConfiguration);
        }

        private void ImportProcess_MigrateComplete()
        {
            _process.MigrateComplete -= ImportProcess_MigrateComplete;
            Status = MigrationStatus.Completed;
        }

        private static void OnMigrationHelpCommand()
        {
            ProcessHelper.StartProcess(WebSource.MigrationHelp);
        }

        #endregion

        #region Helpers

        private void Libraries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unhooks removed libraries and hooks added ones, then re-evaluates
            // CanMigrateLibraryPlaylists because the set of libraries it checks has changed.
            if (e.OldItems != null)
                e.OldItems.OfType<MigrationLibrary>()
                    .ForEach(ml => ml.PropertyChanged -= RaiseLinkedValues);

            if (e.NewItems != null)
                e.NewItems.OfType<MigrationLibrary>()
                    .ForEach(ml => ml.PropertyChanged += RaiseLinkedValues);

            OnPropertyChanged(nameof(CanMigrateLibraryPlaylists));
        }

        #endregion
    }
}
