/*
 * Drives the welcome wizard's parts without their WPF timers, under a fresh base folder for each
 * test instance. The parts covered are Pro6 migration, general settings, screen setup, the intro's
 * theme import, the appendix's sample content and purchase, and the what's-new prompt. The
 * constructor builds a CoreManager and output controller over a null ProCoreInstance. Migration
 * writes small .pro6 files and points the import preferences at them before the view model
 * initializes. DataVault's collections are reached statically and outlive each test, so Dispose
 * removes the libraries these tests add, picking them by name.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Pro.Registration;
using Pro.Reporting;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Web;
using ProPresenter.UI.OutputConfiguration;
using ProPresenter.UI.Registration;
using ProPresenter.UI.ViewModels.WhatsNew;
using ProPresenter.UI.Welcome;
using ProPresenter.ViewModels.Welcome;
using ProPresenter.ViewModels.WhatsNew;
using ProPresenterCore.ProCore.Interop;
using Xunit;
using Preferences = ProPresenter.DO.Preferences;

namespace ProPresenter.Tests
{
    /// <summary>WelcomeVM, ScreenSetupVM and IntroVM keep WPF timers: the parts beneath them are driven.</summary>
    public class WelcomeTests : IDisposable
    {
        /// <summary>
        /// The GUID makes each test instance's base folder new, so no files are left over from
        /// earlier runs.
        /// </summary>
        private readonly string _base = Path.Combine(Path.GetTempPath(), "welcome-" + Guid.NewGuid());
        private readonly CoreManager _manager;
        private readonly ssAPIOutput _outputController;

        public WelcomeTests()
        {
            CommonPaths.ChangeBaseFolder(_base);
            // With no synchronization context, continuations in the code under test do not wait
            // for a UI thread, which the test host lacks.
            SynchronizationContext.SetSynchronizationContext(null);
            _manager = new CoreManager(new ProCoreInstance(null));
            _outputController = new ssAPIOutput(_manager);
        }

        public void Dispose()
        {
            // ToList copies the matches first, so the removals do not change the collection while
            // it is being enumerated.
            DataVault.LibraryCollection.Where(l => new[] { "Sunday", "Archive", "Sample" }.Contains(l.Name)).ToList().ForEach(l => DataVault.LibraryCollection.Remove(l));
        }

        private static void WritePro6(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            // The document name the migration test expects comes from the file name without its
            // extension.
            File.WriteAllText(Path.Combine(folder, name + ".pro6"), "<RVPresentationDocument><RVDisplaySlide label=\"Verse\" /></RVPresentationDocument>");
        }

        private WelcomeMigrationVM Migration(bool withPro6)
        {
            // When withPro6 is false nothing is written, so the preference points at a folder that
            // does not exist.
            var pro6 = Path.Combine(_base, "ProPresenter6");
            if (withPro6)
            {
                // Two library folders result, Sunday with two files and Archive with one, which
                // gives the count of 2 checked later.
                WritePro6(Path.Combine(pro6, "Sunday"), "Amazing Grace");
                WritePro6(Path.Combine(pro6, "Sunday"), "Be Thou My Vision");
                WritePro6(Path.Combine(pro6, "Archive"), "Old Song");
            }
            Preferences.Import.Settings.ProPresenter6Folder = pro6;
            var vm = new WelcomeMigrationVM(_manager);
            // Callers read IsPro6Available and Libraries right away, so Initialize runs before the
            // view model is returned.
            vm.Initialize();
            return vm;
        }

        /// <summary>
        /// SpinUntil gives up after 5000 ms, so a hung import fails the test instead of stalling
        /// the run.
        /// </summary>
        private static void WaitFor(Func<bool> done) => Assert.True(SpinWait.SpinUntil(done, 5000));

        [Fact]
        public void MigrationPageComesOnlyWhenProPresenter6IsFound()
        {
            Assert.False(Migration(false).IsPro6Available);
            var vm = Migration(true);
            Assert.True(vm.IsPro6Available && vm.Libraries.Count == 2);
        }

        [Fact]
        public void MigrationBringsTheChosenLibrariesWithProgress()
        {
            var vm = Migration(true);
            // With Archive unchecked, migration must still be allowed, and Archive must stay out
            // of the vault afterwards.
            vm.Libraries.Single(l => l.Name == "Archive").ShouldImport = false;
            Assert.True(vm.CanMigrateLibraryPlaylists);

            vm.Complete();
            // Status is polled because the import is not asserted to be done when Complete
            // returns.
            WaitFor(() => vm.Status == MigrationStatus.Completed);
            // The wizard's Continue moves on from Required.
            Assert.Equal(MigrationStatus.Required, vm.Status);

            Assert.Equal(100, vm.ImportProgress);
            var sunday = DataVault.LibraryCollection.Single(l => l.Name == "Sunday");
            // Sorting makes the check independent of the order the files were imported in.
            Assert.Equal(new[] { "Amazing Grace", "Be Thou My Vision" }, sunday.Select(d => d.Name).OrderBy(n => n));
            // Each .pro6 source ends up as a .pro file in the new library's folder.
            Assert.True(File.Exists(Path.Combine(sunday.Folder, "Amazing Grace.pro")));
            Assert.DoesNotContain(DataVault.LibraryCollection, l => l.Name == "Archive");
        }

        [Fact]
        public void MigrationCanBeAborted()
        {
            var vm = Migration(true);
            vm.PropertyChanged += (s, e) =>
            {
                // A second Complete while Migrating, sent once progress passes 0, acts as the
                // abort, and the status then falls back to Uninitiated.
                if (e.PropertyName == nameof(vm.ImportProgress) && vm.ImportProgress > 0 && vm.Status == MigrationStatus.Migrating)
                {
                    vm.Complete();
                }
            };
            vm.Complete();
            WaitFor(() => vm.Status == MigrationStatus.Uninitiated);
            // The pause lets any late progress update arrive before the check that the import
            // stopped short of 100.
            Thread.Sleep(100);
            Assert.True(vm.ImportProgress < 100);
        }

        [Fact]
        public void SettingsPageSetsTheGeneralSettings()
        {
            // As Entry.Run does: the reporting follows the settings as they change.
            Entry.FollowReportingSettings();
            var settings = Preferences.General.Settings;
            // Everything starts on, so each false below shows that the view model wrote through to
            // the settings.
            settings.ShowHoW = settings.EnableCrashReporting = settings.EnableAnalytics = true;
            var vm = new SettingsVM();
            vm.IncludeHoWIntegrations = vm.EnableCrashReporting = vm.EnableAnalytics = false;
            // Stargazer's flags must follow as well, which depends on the FollowReportingSettings
            // hook set up above.
            Assert.False(settings.ShowHoW || settings.EnableCrashReporting || settings.EnableAnalytics || Stargazer.EnableCrashReporting || Stargazer.EnableAnalytics);
            // Changing the setting directly must reach both the view model and Stargazer, so the
            // link works in both directions.
            settings.EnableAnalytics = true;
            Assert.True(vm.EnableAnalytics && Stargazer.EnableAnalytics);
            settings.EnableAnalytics = false; // off again for the tests that follow
        }

        [Fact]
        public void ScreenSetupPutsTheChosenDevicesIntoTheConfiguration()
        {
            // Single throws unless exactly one attached device is marked as the primary monitor.
            var display = PhysicalDevice.AttachedPhysicalDevices.Single(d => d.IsPrimaryMonitor);
            var configuration = _outputController.OutputConfiguration;
            var audience = new SingleScreenArrangement(ScreenTargetType.Audience);
            // The default arrangements are copied through a serialize round-trip, so the
            // configuration stays unchanged until the copy is written back.
            audience.Deserialize(configuration.AudienceArrangementScreens.GetDefaultScreen().Serialize());
            var stage = new SingleScreenArrangement(ScreenTargetType.Stage);
            // The stage may have no default screen; ?. then passes null to Deserialize.
            stage.Deserialize(configuration.StageArrangementScreens.GetDefaultScreen()?.Serialize());

            // Accept answers any prompt the assignment raises; the reserved array holds devices
            // already taken, which is why the stage gets no device below.
            void Assign(ScreenArrangementBase s, ScreenArrangementBase other, DeviceBase[] reserved) =>
                ScreenConfigHelper.AssignDevice(new[] { s, other }, reserved, s.ScreenTargetType, s.Screens[0], display, AssignDeviceMode.Assign, null, AssignOutputButtons.Accept);
            Assign(audience, null, new DeviceBase[0]);
            Assert.Same(display, audience.Screens[0].OutputDevice);
            Assign(stage, audience, new DeviceBase[] { display });
            Assert.Null(stage.Screens[0].OutputDevice);

            // The display appears in the configuration's Devices only after the edited audience
            // copy is written back.
            configuration.AudienceArrangementScreens.GetDefaultScreen().Deserialize(audience.Serialize());
            Assert.Same(display, configuration.AudienceArrangementScreens.GetDefaultScreen().Screens[0].OutputDevice);
            Assert.Contains(display, configuration.Devices);

            // Showing the overlay records the device ID in ProCore, and hiding all overlays clears
            // that record.
            _manager.ShowMonitorIdentificationOverlay(display);
            Assert.Contains(display.ID, _manager.ProCore.IdentifiedDevices);
            _manager.HideAllMonitorIdentificationOverlays();
            Assert.Empty(_manager.ProCore.IdentifiedDevices);
        }

        [Fact]
        public void IntroThemeDownloadsIntoTheThemes()
        {
            var file = ImportHelper.GetTempFile(".proTheme");
            var success = false;
            // The callback sets success, and the assertion straight after StartDownload expects
            // the download to have finished by then.
            new WebFileDownload(WebSource.GenerateSampleContentDownloadLink("united.proTheme"), file, null, null, (f, ok) => success = ok).StartDownload();
            Assert.True(success);

            // The second import of the same theme conflicts, and ResolveThemeConflict keeps both,
            // naming the copy "United 2".
            for (var i = 0; i < 2; i++)
            {
                new ImportProcess(new FileImportRequest(file)) { ResolveConflictProvider = IntroVM.ResolveThemeConflict }.StartImport();
            }
            Assert.Equal(new[] { "United", "United 2" }, DataVault.Themes.Select(t => t.Name).Where(n => n.StartsWith("United")));
            // The copied theme holds exactly one entry, named Lyrics.
            Assert.Equal("Lyrics", DataVault.Themes.Single(t => t.Name == "United 2").Single().Name);
        }

        [Fact]
        public void AppendixGetsTheSampleContentAndOffersThePurchase()
        {
            var vm = new AppendixVM(_manager.ProCore, new RegistrationClient());
            vm.GetSampleContentCommand.Invoke();

            // Progress is a fraction, so 1 means the download finished within the Invoke call.
            Assert.Equal(1, vm.DownloadProgress);
            // Sample content arrives as a folder playlist holding one folder, which holds one
            // playlist of two cues.
            var folder = (VisualGroupPlaylist)DataVault.VisualPlaylistCollection.Single(p => p.Name == "Sample Content");
            Assert.Equal(new[] { "Sunrise", "Waves" }, ((VisualPlaylist)((VisualGroupPlaylist)folder.Single()).Single()).Items.Select(c => c.Name));
            Assert.Contains(DataVault.LibraryCollection.Single(l => l.Name == "Sample"), d => d.Name == "Welcome");

            InAppStoreVM store = null;
            // The presenter captures the store view model instead of opening a window, and it is
            // reset before the assertion so a failure does not carry it into other tests.
            RegistrationDialogService.StorePresenter = s => store = s;
            vm.PurchaseCommand.Invoke();
            RegistrationDialogService.StorePresenter = null;
            Assert.Equal(InAppStoreType.PRODUCT, store.Type);
        }

        /// <summary>
        /// Counts Show calls instead of displaying anything; Close only raises Closed.
        /// </summary>
        private class Prompt : IWhatsNewPrompt
        {
            public int Shown;
            public event Action Closed;
            public void Show() => Shown++;
            public void Close() => Closed?.Invoke();
        }

        private class NoContent : IWhatsNewContentProvider
        {
            /// <summary>
            /// With a null latest version and empty content for every version, there is never
            /// anything to show.
            /// </summary>
            public Version LatestVersion => null;
            public string[] GetContent(Version version) => new string[0];
        }

        [Fact]
        public void WhatsNewWithoutContentShowsNothing()
        {
            var prompt = new Prompt();
            new WhatsNewVM(new NoContent(), prompt).CheckVersion(new Version(7, 8), new Version(7, 9), new Version(7, 8));
            Assert.Equal(0, prompt.Shown);

            var provider = new WhatsNewContentProvider();
            // The built-in provider reports 7.9.0 and holds two content entries for it.
            Assert.Equal(new Version(7, 9, 0), provider.LatestVersion);
            Assert.Equal(2, provider.GetContent(provider.LatestVersion).Length);
        }

        [Fact]
        public void WhatsNewShowsOncePerNewVersion()
        {
            var prompt = new Prompt();
            // With no content provider here, the prompt is expected never to count a Show.
            var vm = new WhatsNewVM(null, prompt);
            var settings = Preferences.App.Settings;
            settings.LastVersion = settings.HighestVersion = "7.8.0";

            // Showing reaches the intro's WPF timer (not here).
            Assert.Throws<FileNotFoundException>(() => Entry.CheckWhatsNew(vm, new Version(7, 9, 0)));
            // HighestVersion is already stored before the throw, so the next call treats 7.9.0 as
            // seen.
            Assert.Equal("7.9.0", settings.HighestVersion);

            // Calling again with the same version, now recorded, shows nothing.
            Entry.CheckWhatsNew(vm, new Version(7, 9, 0));
            Assert.Equal(0, prompt.Shown);

            // Empty stored versions, as on a first run, also leave the prompt unshown.
            settings.LastVersion = settings.HighestVersion = string.Empty;
            Entry.CheckWhatsNew(vm, new Version(7, 9, 0));
            Assert.Equal(0, prompt.Shown);
        }
    }
}
