/*
 * Backs the updates preferences page: it shows the installed version and install date, keeps the
 * notify flag and release channel in app settings, and forwards check, switch-channel and download
 * requests to an injected app updater. When the updater announces new UpdateResults, OnCheckUpdate
 * caches them in _updateResults. That cache drives HasUpdates and is what a later download request
 * hands back to the updater. A background DispatcherTimer asks the updater for a silent check once
 * a day while the view model lives.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.Common.Versioning;
using Pro.Registration.InteropData;
using Pro.UI.Components;
using Pro.UI.Utility;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Updates;
using ProPresenter.DO.Web;
using ProPresenter.UI.ViewModels;
using ProPresenter.UI.ViewModels.Preferences;
using static ProPresenter.DO.Preferences.App;

namespace ProPresenter.ViewModels.Preferences
{
    public class UpdatesVM : LinkedNotifyPropertyChangedBase, IUpdatesVM
    {
        #region Public Properties

        public string InstalledVersion => VersionInfo.FullDisplayAppVersion;

        /// <summary>
        /// Yields an empty string when no install date is known.
        /// </summary>
        public string UpdateDate => VersionInfo.InstallDate?.ToString("MMMM dd, yyyy h:mm tt") ?? string.Empty;

        public bool NotifyUpdatesAvailable
        {
            get => Settings.NotifyUpdates;
            set => Settings.NotifyUpdates = value;
        }

        private ReleaseChannel _selectedChannel;

        public ReleaseChannel SelectedChannel
        {
            get => _selectedChannel;
            // The change callback receives the old and new channel; it stores the new one in
            // settings and asks the updater to switch to it.
            set => SetValue(nameof(SelectedChannel), ref _selectedChannel, value,
                (o, n) =>
                {
                    Settings.ReleaseChannel = n;
                    _appUpdaterVM?.SwitchChannelCommand?.Invoke(n);
                });
        }

        private readonly IAppUpdaterVM _appUpdaterVM;
        private UpdateResults _updateResults;
        /// <summary>
        /// No cached results counts as no updates, because a null result set falls back to an empty
        /// array.
        /// </summary>
        public bool HasUpdates => (_updateResults?.AllReleases ?? Array.Empty<Release>()).Any();

        private readonly DispatcherTimer _timer;

        #endregion Public Properties

        #region Public Commands

        public ICommand<ReleaseChannel> SelectChannelCommand => new RelayCommand<ReleaseChannel>(c => SelectedChannel = c);

        public ICommand CheckUpdatesCommand => new RelayCommand(OnCheckUpdatesCommand);
        public ICommand ShowReleaseNotesCommand => new RelayCommand(OnShowReleaseNotesCommand);
        public ICommand DownloadUpdateCommand => new RelayCommand(OnDownloadUpdateCommand);

        #endregion Public Commands

        #region Constructor

        public UpdatesVM(IAppUpdaterVM appUpdaterVM)
        {
            _appUpdaterVM = appUpdaterVM;
            // Assigning the field instead of the property skips the setter callback, so building
            // the view model neither rewrites settings nor triggers a channel switch.
            _selectedChannel = Settings.ReleaseChannel;
            LinkProperties(nameof(Settings.NotifyUpdates), nameof(NotifyUpdatesAvailable));
            LinkAction(nameof(IAppUpdaterVM.UpdateResults), OnCheckUpdate);
            General.Settings.PropertyChanged += RaiseLinkedValues;
            _appUpdaterVM.PropertyChanged += RaiseLinkedValues;

            // The first tick comes a full 24 hours after Start, not at construction.
            _timer = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromHours(24) };
            _timer.Tick += (s, e) => _appUpdaterVM.SilentCheckUpdatesCommand?.Invoke();
            _timer.Start();
        }

        #endregion Constructor

        #region Event Handlers

        private void OnCheckUpdate()
        {
            _updateResults = _appUpdaterVM?.UpdateResults;
            OnPropertyChanged(nameof(HasUpdates));
            OnPropertyChanged(nameof(InstalledVersion));
        }

        // User checking for updates
        private void OnCheckUpdatesCommand()
        {
            _appUpdaterVM?.ManuallyCheckUpdatesCommand?.Invoke();
        }

        private void OnShowReleaseNotesCommand()
        {
            ProcessHelper.StartProcess(WebSource.ReleaseNotes);
        }

        private void OnDownloadUpdateCommand()
        {
            // Passes the last cached results, which stay null until the updater has raised an
            // UpdateResults change.
            _appUpdaterVM?.DownloadUpdateCommand?.Invoke(_updateResults);
        }

        #endregion Event Handlers
    }
}
