/*
 * Drives the application's update workflow: checking the server for newer builds on the configured
 * release channel, deciding whether to show release notes, offer a return to production, or start
 * a download, and handing finished downloads to the installer. Commands and the registration
 * handler call CheckUpdates or DoCheckUpdate, which store the response in UpdateResults.
 * CheckChannel and ShowReleaseNotes then choose a dialog or OnDownloadUpdate. The _canRefresh flag
 * is shared across all of these: it is cleared while a check runs, when a download starts, or
 * while the lazily built viewer or download window is visible. It gates the check and
 * channel-switch commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.Common.Versioning;
using Pro.Localization;
using Pro.Registration;
using Pro.Registration.InteropData;
using Pro.UI.Components;
using Pro.UI.DialogService;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Updates;
using ProPresenter.UI.Updates;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public partial class AppUpdaterVM :
        LinkedNotifyPropertyChangedBase, IAppUpdaterVM
    {
        #region [ Private Fields ]
        /// <summary>
        /// Cleared when a check or download begins and set again when a check response arrives or
        /// an owned window hides; the refresh-style commands can execute only while it is true.
        /// </summary>
        private bool _canRefresh;
        private UpdateResults _updateResults;
        private UpdateDownload _updateDownload;
        /// <summary>
        /// Created on first use through NewWindow, so reading IsUpdateDialogVisible or showing
        /// release notes is what builds the window.
        /// </summary>
        private readonly Lazy<UpdateViewer> _updateViewer;
        private readonly Lazy<DownloadUpdate> _downloadDialog;
        private readonly IRegistrationClient _registrationClient;
        #endregion

        #region [ RelayCommands ]

        /// <summary>
        /// Background check: the notify flag comes from settings, and no progress window, revert
        /// prompt or up-to-date dialog is shown.
        /// </summary>
        public ICommand AutoCheckUpdatesCommand => new RelayCommand(
                () => this.CheckUpdates(false, App.Settings.NotifyUpdates, false, false, false), 
                () => this._canRefresh && InternetAccessCheck.IsInternetAvailable()
            );

        /// <summary>
        /// User-started check with every dialog enabled, including the unsupported-build check, so
        /// an unsupported build only raises ShowUnsupportedDialog.
        /// </summary>
        public ICommand ManuallyCheckUpdatesCommand => new RelayCommand(
                () => this.CheckUpdates(true, true, true, true, true, true),
                () => this._canRefresh && InternetAccessCheck.IsInternetAvailable());

        public ICommand<UpdateResults> DownloadUpdateCommand => new RelayCommand<UpdateResults>(this.OnDownloadUpdate);

        public ICommand SkipThisVersionCommand => new RelayCommand(this.OnSkipVersionCommand);

        public ICommand<UpdateDownload> InstallUpdateCommand => new RelayCommand<UpdateDownload>(this.OnInstallUpdate);

        public ICommand CancelDownloadCommand => new RelayCommand(this.OnCancelDownloadCommand);

        public ICommand ShowUpdateViewerCommand => new RelayCommand(() => this.CheckChannel(true, true));

        /// <summary>
        /// Refreshes UpdateResults with no dialogs and no follow-up action.
        /// </summary>
        public ICommand SilentCheckUpdatesCommand => new RelayCommand(() => this.DoCheckUpdate(null),
            () => this._canRefresh && InternetAccessCheck.IsInternetAvailable());

        public ICommand<ReleaseChannel> SwitchChannelCommand => new RelayCommand<ReleaseChannel>(
            this.OnSwitchChannelCommand, _ => this._canRefresh && InternetAccessCheck.IsInternetAvailable());

        public ICommand DowngradeCommand => new RelayCommand(this.OnDowngrade);

        #endregion

        /// <summary>
        /// Carries the registration client's LatestAvailableVersion when a manual check finds the
        /// running build unsupported.
        /// </summary>
        public event Action<string> ShowUnsupportedDialog;

        public event Action ShowPurchasePro;

        /// <summary>
        /// Raised with the isManual flag only when a check returned results and notifyUpdates was
        /// true.
        /// </summary>
        public event Action<bool> CheckUpdateCompleted;

        #region [ Public Properties ]

        public UpdateResults UpdateResults
        {
            get => this._updateResults;
            // The extra callback raises the three derived list properties, because they are
            // computed from this value and have no fields of their own.
            set => this.SetValue(
                nameof(this.UpdateResults),
                ref this._updateResults,
                value,
                (o, n) =>
                {
                    this.OnPropertyChanged(nameof(this.AllReleases));
                    this.OnPropertyChanged(nameof(this.AvailableReleases));
                    this.OnPropertyChanged(nameof(this.UpdatesAvailable));
                }
            );
        }

        public UpdateDownload UpdateDownload
        {
            get => this._updateDownload;
            set => this.SetValue(nameof(this.UpdateDownload), ref this._updateDownload, value);
        }

        public bool DownloadAndInstallUpdates
        {
            get => App.Settings.AutoDownloadUpdates;
            set => App.Settings.AutoDownloadUpdates = value;
        }

        public bool IsRegistered => this._registrationClient.IsRegistered;
        
        /// <summary>
        /// Falls back to an empty array, so bindings and UpdatesAvailable work before the first
        /// check and after HandleIsRegisterChanged clears the results.
        /// </summary>
        public IEnumerable<Release> AllReleases => this.UpdateResults?.AllReleases ?? Array.Empty<Release>();

        public IEnumerable<Release> AvailableReleases => this.UpdateResults?.AvailableReleases ?? Array.Empty<Release>();

        public bool UpdatesAvailable => this.AllReleases.Any();

        public bool IsUpdateDialogVisible => this._updateViewer.Value.IsVisible;
        #endregion

        /// <summary>
        /// Each window receives this view model as its DataContext through NewWindow, so both share
        /// the commands and the _canRefresh gate.
        /// </summary>
        public AppUpdaterVM(IRegistrationClient registrationClient)
        {
            this._canRefresh = true;
            this._registrationClient = registrationClient;
            this._updateViewer = new Lazy<UpdateViewer>(() => this.NewWindow(new UpdateViewer()));
            this._downloadDialog = new Lazy<DownloadUpdate>(() => this.NewWindow(new DownloadUpdate()));

            // DownloadAndInstallUpdates has no backing field; it is linked to the
            // AutoDownloadUpdates setting name, and settings change notifications are routed to
            // RaiseLinkedValues.
            this.LinkProperties(nameof(App.Settings.AutoDownloadUpdates), nameof(this.DownloadAndInstallUpdates));
            App.Settings.PropertyChanged += RaiseLinkedValues;
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A window becoming visible blocks refreshes; hiding it re-enables them. This is how
            // closing the modal download dialog restores _canRefresh.
            this._canRefresh = (sender as Window)?.IsVisible != true;
        }

        #region [ Private methods ]

        private void CheckUpdates(
            bool isManual, 
            bool notifyUpdates=true,
            bool showProgress = true,
            bool showOption = true,
            bool showUptoDate = true,
            bool checkUnsupported = false)
        {
            // Both operands are always evaluated; a check is skipped only when checkUnsupported is
            // true and the build is unsupported.
            if (!this._registrationClient.IsBuildSupported & checkUnsupported)
            {
                this.ShowUnsupportedDialog?.Invoke(this._registrationClient.LatestAvailableVersion);
                return;
            }

            // Set before the request so the commands cannot start a second check while this one is
            // pending; DoCheckUpdate sets it back when the response arrives.
            this._canRefresh = false;

            DefaultButtons? button = null;

            Window progressWindow = null;
            // A non-blocking dialog lets the request proceed; the callback closes it whether the
            // check succeeded or not.
            if (showProgress)
                progressWindow = MessageDialogService.ShowDialogNonBlocking(string.Empty,
                                            new CheckingUpdate(),
                                            DefaultButtons.Close,
                                            DefaultButtons.Close,
                                            b => button = b);

            this.DoCheckUpdate(u =>
            {
                progressWindow?.Close();

                // A null result means the request failed: the progress window still closes, but
                // nothing is shown and CheckUpdateCompleted is not raised.
                if (u != null)
                {
                    if (notifyUpdates)
                    {
                        // For example, a manual check with two available releases goes to
                        // CheckChannel, while zero releases show the up-to-date dialog with the
                        // current version.
                        if (u.AvailableReleases.Any())
                        {
                            this.CheckChannel(isManual, showOption);
                        }
                        else if (showUptoDate)
                        {
                            MessageDialogService.ShowDialog(
                                string.Empty,
                                new UpdateToDate(LocalizedStrings.Get("UPDATES_UP_TO_DATE_VERSION_label",
                                                                      VersionInfo.FullDisplayAppVersion)),
                                DefaultButtons.OK,
                                DefaultButtons.OK
                            );
                        }


                        this.CheckUpdateCompleted?.Invoke(isManual);
                    }
                }
            });
        }

        /// <summary>
        /// Works from the stored UpdateResults rather than a parameter, so it can also be invoked
        /// by ShowUpdateViewerCommand after an earlier check.
        /// </summary>
        private void CheckChannel(bool isManual, bool showOption)
        {
            var u = this.UpdateResults;

            if (u == null)
                return;

            // When registered, the same channel decision runs inside the CheckRegistrationStatus
            // callback with isManual passed through; unregistered clients take it directly.
            if (this._registrationClient.IsRegistered)
            {
                this.CheckRegistrationStatus(() =>
                {
                    if (App.Settings.ReleaseChannel == ReleaseChannel.Production)
                    {
                        // On the production channel with a non-production build active, the user
                        // is asked whether to revert instead of seeing release notes, and only
                        // when showOption allows it.
                        if (u.IsNonProductionActive)
                        {
                            if (showOption)
                                this.ShowRevertOption();
                        }
                        else
                        {
                            this.ShowReleaseNotes(u, isManual);
                        }
                    }
                    else
                    {
                        this.ShowReleaseNotes(u, isManual);
                    }
                }, isManual);
            }
            else
            {
                if (App.Settings.ReleaseChannel == ReleaseChannel.Production)
                {
                    if (u.IsNonProductionActive)
                    {
                        if (showOption)
                            this.ShowRevertOption();
                    }
                    else
                    {
                        this.ShowReleaseNotes(u, isManual);
                    }
                }
                else
                {
                    this.ShowReleaseNotes(u, isManual);
                }
            }


        }

        private void ShowReleaseNotes(UpdateResults update, bool isManual)
        {
            // A manual request always shows the viewer, even when nothing newer exists or the
            // newest build was skipped.
            if (isManual)
                this._updateViewer.Value.Visibility = Visibility.Visible;

            // Compares the setting with the first available release. For example, when
            // SkippedVersion equals that release's version, an automatic check shows nothing and
            // downloads nothing.
            if (update.AvailableReleases.Any() &&
                !App.Settings.SkippedVersion.Equals(update.AvailableReleases.First().Version))
            {
                if (!App.Settings.AutoDownloadUpdates)
                {
                    this._updateViewer.Value.Visibility = Visibility.Visible;
                }
                else
                {
                    // Automatic downloads start only for background checks; manual checks just
                    // show the viewer set visible above.
                    if (!isManual)
                    {
                        this.OnDownloadUpdate(update);
                    }
                }
            }
        }

        /// <summary>
        /// With checkUpdateAgain, a fresh request is made before acting, because the stored results
        /// were fetched under the previous channel setting.
        /// </summary>
        private void ShowRevertOption(bool checkUpdateAgain = false)
        {
            var content = new MessageContent
            {
                Message = LocalizedStrings.Get("UPDATE_CHANNEL_DIALOG_SWITCH_CHANNEL_title"),
                SubMessage = LocalizedStrings.Get("UPDATE_CHANNEL_DIALOG_SWITCH_CHANNEL_EXPLANATION_title")
            };

            var button = MessageDialogService.ShowDialog(string.Empty, content, ProductionRestoreButton.Restore | ProductionRestoreButton.KeepBetas, ProductionRestoreButton.Restore);
            // A dismissed dialog with no button does nothing.
            if (button.HasValue)
            {
                if (button.Value == ProductionRestoreButton.Restore)
                {
                    if (checkUpdateAgain)
                        this.DoCheckUpdate(u => { if (u != null) this.OnDownloadUpdate(u); });
                    else
                        this.OnDownloadUpdate(UpdateResults);

                }
                else if (button.Value == ProductionRestoreButton.KeepBetas)
                {
                    if (checkUpdateAgain)
                        this.DoCheckUpdate(null);
                }
            }
        }

        private void OnSwitchChannelCommand(ReleaseChannel channel)
        {
            // Stored first, because every later TryGetUpgrade call reads the channel from
            // settings.
            App.Settings.ReleaseChannel = channel;

            if (channel == ReleaseChannel.Production)
            {
                // Moving to production while results show a non-production build active offers the
                // revert, which rechecks under the new channel; otherwise a normal manual check
                // runs.
                if (this.UpdateResults?.IsNonProductionActive ?? false)
                {
                    this.ShowRevertOption(true);
                }
                else
                {
                    this.CheckUpdates(true);
                }
            }
            else if (channel == ReleaseChannel.Beta)
            {
                // The beta check skips the up-to-date dialog and the unsupported-build check;
                // other channel values are only stored.
                this.CheckUpdates(true, true, true, true, false);
            }
        }

        private void OnDowngrade()
        {
            // Captured before the asynchronous request so the results object receives the
            // dispatcher of the thread that started the downgrade.
            var originalDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            if (MessageDialogService.ShowSimpleContent(String.Empty,
                LocalizedStrings.Get("UPDATES_DOWNGRADE_ALERT_message"),
                true))
            {
                this._registrationClient.TryGetDowngrade(
                        App.Settings.ReleaseChannel,
                        (result, downgradeResponse) =>
                        {
                            if (result == RegistrationResult.Success)
                            {
                                // The downgrade is wrapped as a single-release result marked as
                                // production with no non-production build active, then goes
                                // through the normal download path.
                                var u = new UpdateResults(originalDispatcher, 
                                                    new[] { downgradeResponse.Downgrade },
                                                    downgradeResponse.ReleaseNotes,
                                                    false,
                                                    ReleaseChannel.Production);
                                if (u != null)
                                    this.OnDownloadUpdate(u);
                            }
                        }
                );
            };
        }

        private void DoCheckUpdate(Action<UpdateResults> callback)
        {
            // Taken on the calling thread before the request for the same reason as in
            // OnDowngrade; UpdateResults is built with it, not with the thread that runs the
            // callback.
            var originalDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            this._registrationClient.TryGetUpgrade(
                    App.Settings.ReleaseChannel,
                    (result, upgradeResponse) =>
                    {
                        if (result == RegistrationResult.Success)
                        {
                            var u = new UpdateResults(originalDispatcher,
                                                      upgradeResponse.Upgrades.OrderBy(r => r.BuildNumber)
                                                                              .ToArray(),
                                                      upgradeResponse.ReleaseNotes,
                                                      upgradeResponse.IsNonProductionActive,
                                                      upgradeResponse.ActiveChannel);
                            // Assigning through the property raises change notifications for the
                            // derived release lists.
                            this.UpdateResults = u;
                            this._canRefresh = true;
                            callback?.Invoke(u);
                        }
                        else
                        {
                            // On failure the previous UpdateResults is kept, and the callback
                            // receives null so callers can tell a failed request from an empty
                            // one.
                            this._canRefresh = true;
                            callback?.Invoke(null);
                        }
                    }
            );
        }

        private void OnDownloadUpdate(UpdateResults update)
        {
            this._canRefresh = false;

            // Detaches the handler from the previous download before replacing it, so the old
            // object no longer calls back into this view model.
            if (this.UpdateDownload != null)
            {
                this.UpdateDownload.DownloadComplete -= this.UpdateDownload_DownloadComplete;
            }

            // A null update or a null DownloadUpdate result both end in the error alert below.
            this.UpdateDownload = update?.DownloadUpdate();

            if (this.UpdateDownload != null)
            {
                this.UpdateDownload.DownloadComplete += this.UpdateDownload_DownloadComplete;

                // Opens the download dialog modally; when it closes, IsVisibleChanged re-enables
                // refreshing.
                this._downloadDialog.Value.ShowDialog();
            }
            else
            {
                MessageDialogService.ShowAlert(LocalizedStrings.Get("UPDATES_DOWNLOAD_ERROR_label"));
            }

        }

        private void UpdateDownload_DownloadComplete(UpdateDownload updateDownload)
        {

        }

        private void OnInstallUpdate(UpdateDownload updateDownload)
        {
            AppControl.InstallUpdate(updateDownload);
        }

        private void OnSkipVersionCommand()
        {
            // Records the first available release as skipped, which ShowReleaseNotes later
            // compares against.
            App.Settings.SkippedVersion = this.UpdateResults.AvailableReleases.First().Version;
        }

        private void OnCancelDownloadCommand()
        {
            this.UpdateDownload?.CancelDownlad();
        }

        #endregion

        public void HandleIsRegisterChanged()
        {
            this.OnPropertyChanged(nameof(this.IsRegistered));
            // Clearing results first empties the bound release lists while the new check is
            // pending.
            this.UpdateResults = null;
            // Registered clients get a manual check without a progress window or up-to-date
            // dialog, but with the unsupported-build check; unregistered clients only refresh the
            // data.
            if (this.IsRegistered)
                this.CheckUpdates(true, true, false, true, false, true);
            else
                this.DoCheckUpdate(null);
        }

        /// <summary>
        /// Binds the window to this view model and hooks its visibility into the _canRefresh gate.
        /// </summary>
        private T NewWindow<T>(T window) where T: Window
        {
            window.DataContext = this;
            window.IsVisibleChanged += this.Window_IsVisibleChanged;
            return window;            
        }
    }
}
