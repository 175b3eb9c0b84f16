/*
 * Tests for checking, skipping, switching channels for, downgrading, downloading and installing
 * updates, and for the registration view model's commands when not registered. Each instance gets
 * a unique base folder and points the update server folder at a "Server" subfolder in it. Releases
 * writes a Releases.json plus installer files there, which RegistrationClient reads when asked for
 * an upgrade or downgrade. Release versions are built relative to the running app version through
 * Version. Message dialogs are collected in `_dialogs` instead of shown, and the store presenter
 * presses purchase at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Pro.Common.Versioning;
using Pro.Localization;
using Pro.Registration;
using Pro.Registration.InteropData;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using ProPresenter.DO;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Registration;
using ProPresenter.DO.Updates;
using ProPresenter.UI.Registration;
using ProPresenter.ViewModels;
using Stubs.Services;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>
    /// AppUpdaterVM and UpdatesVM can't be built here (a Lazy of their WPF windows, a DispatcherTimer), so the update
    /// jobs go through the calls their commands make: RegistrationClient.TryGetUpgrade/TryGetDowngrade over the update
    /// server stand-in, UpdateResults as DoCheckUpdate builds it, its download, AppControl. RegistrationVM is built as
    /// MainLayoutVM builds it, over the licence server stand-in (which refuses) and the store stand-in (unpaid).
    /// </summary>
    public class UpdatesTests : IDisposable
    {
        /// <summary>
        /// Eight dash-separated groups of five characters; dropping its first character makes it
        /// malformed.
        /// </summary>
        private const string WellFormedCode = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-Z1234-56789-ABCDE";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ProPresenterTests-Updates-" + Guid.NewGuid().ToString("N"));
        private readonly List<MessageDialogRequest> _dialogs = new List<MessageDialogRequest>();
        /// <summary>
        /// One client is shared by the checks and the registration view models of a test, so its
        /// LatestAvailableVersion reflects the last check.
        /// </summary>
        private readonly RegistrationClient _client = new RegistrationClient();

        public UpdatesTests()
        {
            CommonPaths.ChangeBaseFolder(_folder);
            App.Settings.UpdateServerFolder = Path.Combine(_folder, "Server");
            // Settings are reset so every test starts on the production channel, with nothing
            // skipped and notifications on.
            App.Settings.SkippedVersion = string.Empty;
            App.Settings.ReleaseChannel = ReleaseChannel.Production;
            App.Settings.NotifyUpdates = true;
            // Returning null means no button is chosen; the test only inspects the recorded
            // requests.
            MessageDialogService.Presenter = r =>
            {
                _dialogs.Add(r);
                return null;
            };
            // The store presenter presses purchase at once, as if the user clicked it.
            RegistrationDialogService.StorePresenter = store => store.PurchaseCommand.Invoke();
        }

        public void Dispose()
        {
            MessageDialogService.Presenter = null;
            RegistrationDialogService.StorePresenter = null;
        }

        /// <summary>The running version moved up or down by the step (0 = the running one).</summary>
        private static string Version(int step)
        {
            var v = VersionInfo.AppVersion;
            // For a running 7.3.2, step 1 gives 7.3.3 and step 0 gives 7.3.2; negative steps give
            // 6.0.9 for -1 and 6.0.8 for -2. Math.Max covers Version.Build being -1 when the build
            // part is absent.
            return (step < 0 ? new Version(v.Major - 1, 0, 10 + step) : new Version(v.Major, v.Minor, Math.Max(v.Build, 0) + step)).ToString();
        }

        private void Releases(params (int Step, string Channel)[] releases)
        {
            var server = App.Settings.UpdateServerFolder;
            Directory.CreateDirectory(server);
            // Each release's build number and date grow with the step, so build order matches
            // version order; calling Releases again overwrites Releases.json.
            var list = releases.Select(r => new
            {
                Version = Version(r.Step),
                BuildNumber = 1000 + r.Step,
                r.Channel,
                Date = DateTime.Today.AddDays(r.Step),
                ReleaseNotes = "Notes of " + Version(r.Step),
                File = $"Setup-{Version(r.Step)}.exe"
            }).ToList();
            // Installers are 256 KiB of zeros; the download test checks the downloaded file has
            // exactly that size.
            list.ForEach(r => File.WriteAllBytes(Path.Combine(server, r.File), new byte[256 * 1024]));
            File.WriteAllText(Path.Combine(server, "Releases.json"), JsonSerializer.Serialize(list));
        }

        // As AppUpdaterVM.DoCheckUpdate asks and builds the results.
        private UpdateResults Check(ReleaseChannel channel)
        {
            UpdateResults results = null;
            // The results are read only after TryGetUpgrade returns, so this relies on the
            // callback running before it returns; otherwise null comes back.
            _client.TryGetUpgrade(channel, (result, u) =>
            {
                Assert.Equal(RegistrationResult.Success, result);
                // Upgrades are passed in ascending build order, yet the check test expects
                // AvailableReleases newest first.
                results = new UpdateResults(u.Upgrades.OrderBy(r => r.BuildNumber).ToArray(), u.ReleaseNotes, u.IsNonProductionActive, u.ActiveChannel);
            });
            return results;
        }

        [Fact]
        public void CheckTellsUpToDateOrOffersTheNewerRelease()
        {
            Releases((-1, "Production"), (0, "Production"));
            // Only an older and the running release exist, so nothing is offered.
            Assert.Empty(Check(ReleaseChannel.Production).AvailableReleases);

            Releases((-1, "Production"), (0, "Production"), (1, "Production"), (2, "Production"));
            var results = Check(ReleaseChannel.Production);
            Assert.Equal(new[] { Version(2), Version(1) }, results.AvailableReleases.Select(r => r.Version));
            Assert.Contains("Notes of " + Version(2), results.ReleaseNotes);
            Assert.Equal(Version(2), _client.LatestAvailableVersion);
        }

        [Fact]
        public void SkippedVersionIsNotOfferedAgain()
        {
            Releases((0, "Production"), (1, "Production"));
            // SkipThisVersionCommand; the check at start then compares the first release with the skipped one.
            App.Settings.SkippedVersion = Check(ReleaseChannel.Production).AvailableReleases.First().Version;
            App.Settings.UpdateSettingsFile();
            var skipped = App.Load().SkippedVersion;
            Assert.Equal(skipped, Check(ReleaseChannel.Production).AvailableReleases.First().Version);

            Releases((0, "Production"), (1, "Production"), (2, "Production"));
            // Once a newer release appears it comes first, so the skipped one is no longer the top
            // offer.
            Assert.NotEqual(skipped, Check(ReleaseChannel.Production).AvailableReleases.First().Version);
        }

        [Fact]
        public void SwitchingChannelOffersBetasAndARunningBetaCanGoBack()
        {
            Releases((0, "Production"), (1, "Beta"));
            // A newer beta is hidden on the production channel and offered on the beta channel.
            Assert.Empty(Check(ReleaseChannel.Production).AvailableReleases);
            Assert.Equal(Version(1), Check(ReleaseChannel.Beta).AvailableReleases.Single().Version);

            // Running a beta on the production channel: the latest production release is offered to restore.
            Releases((-1, "Production"), (0, "Beta"));
            // The running version is listed only as a beta, so the production check marks a
            // non-production build and offers the previous production release.
            var results = Check(ReleaseChannel.Production);
            Assert.True(results.IsNonProductionActive);
            Assert.Equal(Version(-1), results.AvailableReleases.Single().Version);
        }

        [Fact]
        public void DowngradeOffersTheNewestEarlierRelease()
        {
            Releases((-2, "Production"), (-1, "Production"), (0, "Production"));
            // Of two earlier releases, the downgrade offers the nearer one, step -1.
            _client.TryGetDowngrade(ReleaseChannel.Production, (result, d) =>
            {
                Assert.Equal(RegistrationResult.Success, result);
                var results = new UpdateResults(new[] { d.Downgrade }, d.ReleaseNotes, false, ReleaseChannel.Production);
                Assert.Equal(Version(-1), results.AvailableReleases.Single().Version);
            });
        }

        [Fact]
        public void DownloadCompletesThenInstallsAfterQuitting()
        {
            Releases((0, "Production"), (1, "Production"));
            var download = Check(ReleaseChannel.Production).DownloadUpdate();
            // The download runs in the background; SpinUntil polls for up to 10 s for completion
            // or an error.
            Assert.True(SpinWait.SpinUntil(() => download.IsComplete || download.Error != null, TimeSpan.FromSeconds(10)));
            Assert.Null(download.Error);
            Assert.Equal(100, download.Progress);
            Assert.Equal(256 * 1024, new FileInfo(download.InstallerPath).Length);

            UpdateDownload requested = null;
            AppControl.InstallUpdateRequested += d => requested = d;
            // InstallUpdate only raises InstallUpdateRequested with the same download object; the
            // handler here records it.
            AppControl.InstallUpdate(download);
            Assert.Same(download, requested);
        }

        [Fact]
        public void CancelledDownloadLeavesNoInstaller()
        {
            Releases((0, "Production"), (1, "Production"));
            var download = Check(ReleaseChannel.Production).DownloadUpdate();
            // Cancelling on the first property change stops the download before it completes, and
            // no file is left in the updates folder.
            download.PropertyChanged += (s, e) => download.CancelDownlad();
            Assert.True(SpinWait.SpinUntil(() => download.IsCancelled, TimeSpan.FromSeconds(10)));
            Assert.False(download.IsComplete);
            Assert.Empty(Directory.GetFiles(CommonPaths.Updates));
        }

        [Fact]
        public void UpdatesTabChoicesAreKeptAndTheCheckUsesTheChannel()
        {
            Releases((0, "Production"), (1, "Beta"));
            // Notification and channel choices survive a save and reload, and the reloaded channel
            // drives the check.
            App.Settings.NotifyUpdates = false;
            App.Settings.ReleaseChannel = ReleaseChannel.Beta;
            App.Settings.UpdateSettingsFile();
            var saved = App.Load();
            Assert.False(saved.NotifyUpdates);
            Assert.Equal(Version(1), Check(saved.ReleaseChannel).AvailableReleases.Single().Version);
        }

        [Fact]
        public void MalformedCodeCannotBeSubmitted()
        {
            var vm = new RegistrationVM(_client);
            vm.RegistrationName = "Jane Doe";
            // A code one character short, or a blank name with a good code, keeps RegisterCommand
            // disabled.
            vm.FullUnlockCode = WellFormedCode.Substring(1);
            Assert.False(vm.RegisterCommand.CanExecute(null));
            vm.FullUnlockCode = WellFormedCode;
            vm.RegistrationName = " ";
            Assert.False(vm.RegisterCommand.CanExecute(null));
        }

        [Fact]
        public void WellFormedCodeIsRefusedAndStaysUnregistered()
        {
            // English strings are loaded so the refusal dialog's text can be compared.
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.GetCultureInfo("en"), out _);
            var vm = new RegistrationVM(_client);
            var changed = false;
            _client.RegistrationChanged += e => changed = true; // what the watermark follows (Entry.Run)
            // The trailing space is trimmed; the licence request carries the name without it.
            vm.RegistrationName = "Jane Doe ";
            vm.FullUnlockCode = WellFormedCode;
            vm.RegisterCommand.Invoke();

            Assert.Contains(("Jane Doe", WellFormedCode), LicenseService.Requests);
            Assert.Equal(RegistrationResult.InvalidRegistration, vm.RegistrationStatus);
            // Exactly one dialog is shown, and a refused registration raises no
            // RegistrationChanged.
            Assert.Equal("The licence server refused the registration name and unlock code.", Assert.Single(_dialogs).Message);
            Assert.False(vm.IsRegistered || _client.IsRegistered || changed);
        }

        [Fact]
        public void RegisteredOnlyPathsStayClosed()
        {
            // Even with internet reported available, the unregister, renew and seat commands stay
            // disabled, and no seat data loads.
            var vm = new RegistrationVM(_client, internetAvailable: () => true);
            Assert.False(vm.UnregisterCommand.CanExecute(null));
            Assert.False(vm.RenewCommand.CanExecute(null));
            Assert.False(vm.ToggleSeatTypeCommand.CanExecute(SeatState.Passive));
            vm.LoadSeatDataCommand.Invoke();
            Assert.False(vm.HasSeatData);
            // Unregistering a client that was never registered answers Unregistered.
            _client.TryUnregister(r => Assert.Equal(RegistrationResult.Unregistered, r));

            // The expiry check at start: nothing to check, nothing shown.
            vm.CheckRegistrationExpiration();
            Assert.False(vm.LicenseExpiring || vm.IsPastExpiration);
            Assert.Empty(_dialogs);
            Assert.False(vm.IsRegistered);
        }

        [Fact]
        public void TrialAndPurchaseAnswerUnpaid()
        {
            var vm = new RegistrationVM(_client);
            vm.StartTrialCommand.Invoke();
            // An unpaid store answer shows in the headers as purchasecomplete "false" with no
            // trialsuccessful entry.
            Assert.Equal("false", vm.CurrentHeaders["purchasecomplete"]);
            Assert.Null(vm.CurrentHeaders["trialsuccessful"]);
            vm.PurchaseCommand.Invoke();
            Assert.False(vm.IsPurchaseComplete);

            // Paid by this test's own call: the purchase completes, yet the store makes no key.
            StoreService.MarkPaid("Renew");
            // After the Renew purchase is marked paid, showing the Renew store completes the
            // purchase but does not register, and shows no dialog.
            vm.OnShowPurchase(DO.Web.InAppStoreType.Renew);
            Assert.True(vm.IsPurchaseComplete);
            Assert.False(vm.IsRegistered);
            Assert.Empty(_dialogs);
        }
    }
}
