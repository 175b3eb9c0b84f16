using System;
using System.IO;
using System.Linq;
using System.Threading;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Media.Sample;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Web;
using ProPresenter.UI.OutputConfiguration;
using ProPresenter.UI.ViewModels.WhatsNew;
using ProPresenter.UI.Welcome;
using ProPresenter.ViewModels.Welcome;
using ProPresenter.ViewModels.WhatsNew;
using ProPresenterCore.ProCore.Interop;
using Xunit;
using Preferences = ProPresenter.DO.Preferences;

namespace ProPresenter.Tests
{
    /// <summary>
    /// WelcomeVM, ScreenSetupVM and IntroVM keep DispatcherTimers (WPF), so the wizard's pages are driven
    /// through the VMs beneath them (settings, migration) and the parts beneath the others.
    /// </summary>
    public class WelcomeTests : IDisposable
    {
        private readonly string _base = Path.Combine(Path.GetTempPath(), "welcome-" + Guid.NewGuid());
        private readonly CoreManager _manager;
        private readonly ssAPIOutput _outputController;

        public WelcomeTests()
        {
            CommonPaths.ChangeBaseFolder(_base);
            SynchronizationContext.SetSynchronizationContext(null);
            _manager = new CoreManager(new ProCoreInstance(null));
            _outputController = new ssAPIOutput(_manager);
        }

        public void Dispose()
        {
            DataVault.LibraryCollection.Where(l => l.Name == "Sunday" || l.Name == "Archive").ToList().ForEach(l => DataVault.LibraryCollection.Remove(l));
        }

        private static void WritePro6(string folder, string name, params string[] labels)
        {
            Directory.CreateDirectory(folder);
            var slides = string.Concat(labels.Select(l => $"<RVDisplaySlide label=\"{l}\" />"));
            File.WriteAllText(Path.Combine(folder, name + ".pro6"), $"<RVPresentationDocument><slides>{slides}</slides></RVPresentationDocument>");
        }

        private WelcomeMigrationVM Migration(bool withPro6)
        {
            var pro6 = Path.Combine(_base, "ProPresenter6");
            if (withPro6)
            {
                WritePro6(Path.Combine(pro6, "Sunday"), "Amazing Grace", "Verse 1", "Chorus");
                WritePro6(Path.Combine(pro6, "Sunday"), "Be Thou My Vision", "Verse 1");
                WritePro6(Path.Combine(pro6, "Archive"), "Old Song", "Verse 1");
            }
            Preferences.Import.Settings.ProPresenter6Folder = pro6;
            var vm = new WelcomeMigrationVM(_manager);
            vm.Initialize();
            return vm;
        }

        private static void WaitFor(Func<bool> done)
        {
            for (var i = 0; i < 200 && !done(); i++)
            {
                Thread.Sleep(25);
            }
            Assert.True(done());
        }

        [Fact]
        public void MigrationPageComesOnlyWhenProPresenter6IsFound()
        {
            Assert.False(Migration(false).IsPro6Available);
            var vm = Migration(true);
            Assert.True(vm.IsPro6Available);
            Assert.Equal(new[] { "Archive", "Sunday" }, vm.Libraries.Select(l => l.Name).OrderBy(n => n));
            Assert.Equal(MigrationStatus.Uninitiated, vm.Status);
        }

        [Fact]
        public void MigrationBringsTheChosenLibrariesWithProgress()
        {
            var vm = Migration(true);
            vm.Libraries.Single(l => l.Name == "Archive").ShouldImport = false;
            Assert.True(vm.CanMigrateLibraryPlaylists);

            vm.Complete();
            WaitFor(() => vm.Status == MigrationStatus.Completed);

            Assert.Equal(100, vm.ImportProgress);
            var sunday = DataVault.LibraryCollection.Single(l => l.Name == "Sunday");
            Assert.Equal(new[] { "Amazing Grace", "Be Thou My Vision" }, sunday.Select(d => d.Name).OrderBy(n => n));
            Assert.True(File.Exists(Path.Combine(sunday.Folder, "Amazing Grace.json")));
            Assert.DoesNotContain(DataVault.LibraryCollection, l => l.Name == "Archive");
        }

        [Fact]
        public void MigrationCanBeAborted()
        {
            var vm = Migration(true);
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(vm.ImportProgress) && vm.ImportProgress > 0 && vm.Status == MigrationStatus.Migrating)
                {
                    vm.Complete();
                }
            };
            vm.Complete();
            WaitFor(() => vm.Status == MigrationStatus.Uninitiated);
            Thread.Sleep(100);
            Assert.True(vm.ImportProgress < 100);
        }

        [Fact]
        public void SettingsPageSetsTheGeneralSettings()
        {
            var settings = Preferences.General.Settings;
            settings.ShowHoW = settings.EnableCrashReporting = settings.EnableAnalytics = true;
            var vm = new SettingsVM();
            var changed = 0;
            vm.PropertyChanged += (s, e) => changed++;

            vm.IncludeHoWIntegrations = false;
            vm.EnableCrashReporting = false;
            vm.EnableAnalytics = false;

            Assert.False(settings.ShowHoW || settings.EnableCrashReporting || settings.EnableAnalytics);
            Assert.True(changed >= 3);
            settings.EnableAnalytics = true;
            Assert.True(vm.EnableAnalytics);
        }

        [Fact]
        public void ScreenSetupPutsTheChosenDevicesIntoTheConfiguration()
        {
            var display = PhysicalDevice.AttachedPhysicalDevices.Single(d => d.IsPrimaryMonitor);
            var configuration = _outputController.OutputConfiguration;
            var audience = new SingleScreenArrangement(ScreenTargetType.Audience);
            audience.Deserialize(configuration.AudienceArrangementScreens.GetDefaultScreen().Serialize());
            var stage = new SingleScreenArrangement(ScreenTargetType.Stage);
            stage.Deserialize(configuration.StageArrangementScreens.GetDefaultScreen()?.Serialize());

            ScreenConfigHelper.AssignDevice(new ScreenArrangementBase[] { audience, null }, new DeviceBase[0], ScreenTargetType.Audience, audience.Screens[0], display, AssignDeviceMode.Assign, null, AssignOutputButtons.Accept);
            Assert.Same(display, audience.Screens[0].OutputDevice);
            // A device reserved for the screen being set up is refused there.
            ScreenConfigHelper.AssignDevice(new[] { audience, stage }, new DeviceBase[] { display }, ScreenTargetType.Stage, stage.Screens[0], display, AssignDeviceMode.Assign, null, AssignOutputButtons.Accept);
            Assert.Null(stage.Screens[0].OutputDevice);

            var target = configuration.AudienceArrangementScreens.GetDefaultScreen();
            target.Deserialize(audience.Serialize());
            Assert.Same(display, configuration.AudienceArrangementScreens.GetDefaultScreen().Screens[0].OutputDevice);
            Assert.Contains(display, configuration.Devices);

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
            new WebFileDownload(WebSource.GenerateSampleContentDownloadLink("united.proTheme"), file, null, null, (f, ok) => success = ok).StartDownload();
            Assert.True(success);

            var completed = 0;
            for (var i = 0; i < 2; i++)
            {
                var import = new ImportProcess(new FileImportRequest(file)) { ResolveConflictProvider = IntroVM.ResolveThemeConflict };
                import.ImportComplete += p => completed++;
                import.StartImport();
            }
            Assert.Equal(2, completed);
            Assert.Equal(2, Directory.GetFiles(CommonPaths.Themes, "*.proTheme").Length);

            new WebFileDownload(WebSource.GenerateSampleContentDownloadLink("none.proTheme"), file, null, null, (f, ok) => success = ok).StartDownload();
            Assert.False(success);
        }

        [Fact]
        public void AppendixGetsTheSampleContent()
        {
            // Beneath AppendixVM (it waits on RegistrationVM): the sample content from the content server.
            SampleContents contents = null;
            var client = new SampleContentClient();
            client.GetSampleData(c => contents = c);
            var still = contents.MediaData.Single().Children.Single();
            Assert.Equal(SampleType.PLAYLIST, still.Type);

            var progress = 0.0;
            DownloadData[] downloads = null;
            client.DownloadContents(contents, p => progress = p, null, d => downloads = d.ToArray());
            Assert.Equal(1, progress);
            Assert.All(downloads, d => Assert.True(d.Success && File.Exists(d.FileDestination)));
            Assert.Equal(PlaylistLocation.PRESENTATION, downloads[0].Location);
            Assert.Equal(new[] { still, still }, downloads.Where(d => d.Location == PlaylistLocation.VISUAL).Select(d => d.Data));
        }

        private class Prompt : IWhatsNewPrompt
        {
            public int Shown;

            public event Action Closed;

            public void Show() => Shown++;

            public void Close() => Closed?.Invoke();
        }

        private class NoContent : IWhatsNewContentProvider
        {
            public Version LatestVersion => null;

            public string[] GetContent(Version version) => new string[0];
        }

        [Fact]
        public void WhatsNewWithoutContentShowsNothing()
        {
            var prompt = new Prompt();
            var vm = new WhatsNewVM(new NoContent(), prompt);
            vm.CheckVersion(new Version(7, 8), new Version(7, 9), new Version(7, 8));
            Assert.Equal(0, prompt.Shown);

            var provider = new WhatsNewContentProvider();
            Assert.Equal(new Version(7, 9, 0), provider.LatestVersion);
            Assert.Equal(2, provider.GetContent(provider.LatestVersion).Length);
            Assert.Empty(provider.GetContent(new Version(1, 0)));
        }

        [Fact]
        public void WhatsNewShowsOncePerNewVersion()
        {
            var prompt = new Prompt();
            var vm = new WhatsNewVM(null, prompt);
            var settings = Preferences.App.Settings;
            settings.LastVersion = settings.HighestVersion = "7.8.0";

            // Showing builds the intro pages' WPF timer, which isn't here: reaching it is the dialog shown.
            Assert.Throws<FileNotFoundException>(() => Entry.CheckWhatsNew(vm, new Version(7, 9, 0)));
            Assert.Equal("7.9.0", settings.HighestVersion);

            Entry.CheckWhatsNew(vm, new Version(7, 9, 0));
            Assert.Equal(0, prompt.Shown);

            settings.LastVersion = settings.HighestVersion = string.Empty;
            Entry.CheckWhatsNew(vm, new Version(7, 9, 0));
            Assert.Equal(0, prompt.Shown);
        }
    }
}
