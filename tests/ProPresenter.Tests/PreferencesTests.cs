using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Pro.Common.FileSystem;
using Pro.Common.Time;
using Pro.Localization;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.Controller.NetworkAPI.Receive;
using ProPresenter.Controller.Outputs;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.DO;
using ProPresenter.DO.CCLI;
using ProPresenter.DO.ChangeDirectory;
using ProPresenter.DO.Communication.MIDI;
using ProPresenter.DO.Media;
using ProPresenter.DO.Label;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Sync.Local;
using ProPresenterCore.ProCore.Interop;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Preferences;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The preferences tabs, built as PreferencesVM builds them; each setting is saved in its settings file.</summary>
    public class PreferencesTests : IDisposable
    {
        private static readonly string Base = Path.Combine(Path.GetTempPath(), "ProPresenterTests-Preferences");
        private readonly List<string> _messages = new List<string>();

        public PreferencesTests()
        {
            CommonPaths.ChangeBaseFolder(Base);
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            MessageDialogService.Presenter = r =>
            {
                _messages.Add(r.Message);
                return r.DefaultButton;
            };
        }

        public void Dispose() => MessageDialogService.Presenter = null;

        [Fact]
        public void ImportDefaultsAreSavedAndLoadBack()
        {
            var vm = new ImportPreferenceVM();
            vm.VideoLayer = ImportLayer.Foreground;
            vm.ImportDurationType = ImportDurationType.Fixed;
            vm.ImageDurationTime = TimeSlice.FromSeconds(42);
            Assert.True(vm.IsImageNextBehaviorEnabled);

            Import.Settings.UpdateSettingsFile();
            var loaded = Import.Load();
            Assert.Equal(ImportLayer.Foreground, loaded.VideoLayer);
            Assert.Equal(42, loaded.ImageDurationTime.TotalSeconds);
        }

        [Fact]
        public void NetworkPortBlankIsTheDefaultAndPasswordsAreChecked()
        {
            NetworkPreferenceVM.AssignServerStateHandler(new ServerStateHandler());
            var vm = new NetworkPreferenceVM(null, null);
            vm.IsEnableNetwork = true;
            vm.NetworkName = "Booth";
            vm.Port = null;
            Assert.Equal(52273, Network.Settings.NetworkPort);
            vm.Port = 60000;

            vm.IsController = true;
            vm.IsObserver = true;
            vm.ControllerPassword = "";
            Assert.False(vm.ValidatePassword());
            vm.ControllerPassword = "same";
            vm.ObserverPassword = "same";
            Assert.False(vm.ValidatePassword());
            Assert.Equal(new[] { "Enter a password for ProPresenter Remote's controller.", "The controller and observer passwords must differ." }, _messages);
            vm.ObserverPassword = "other";
            Assert.True(vm.ValidatePassword());

            Network.Settings.UpdateSettingsFile();
            var loaded = Network.Load();
            Assert.Equal(("Booth", 60000, "other"), (loaded.NetworkName, loaded.NetworkPort, loaded.ProRemoteObserverPassword));
        }

        [Fact]
        public void SyncUpThenDownRestoresALibrary()
        {
            var manager = new CoreManager(new ProCoreInstance(null));
            var outputController = new ssAPIOutput(manager);
            var provider = new SyncDataProvider();
            var vm = new LocalSyncPreferenceVM(new SyncController(new RemoteFileRepository(provider),
                new LocalFileRepository(provider, outputController.OutputConfiguration), new SyncActionProvider()));
            var folder = Path.Combine(Base, "..", "ProPresenterTests-SyncFolder");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            Directory.CreateDirectory(folder);
            var song = Path.Combine(CommonPaths.Libraries, "Synced", "Song.json");
            Directory.CreateDirectory(Path.GetDirectoryName(song));
            File.WriteAllText(song, "first");

            vm.Source = folder;
            vm.IncludeLibraries = true;
            vm.SyncUp = true;
            vm.SyncDown = false;
            vm.SyncCommand.Execute(null);
            Assert.Equal("first", File.ReadAllText(Path.Combine(folder, "Libraries", "Synced", "Song.json")));

            Directory.Delete(Path.GetDirectoryName(song), true);
            vm.SyncUp = false;
            vm.SyncDown = true;
            vm.SyncCommand.Execute(null);
            Assert.Equal("first", File.ReadAllText(song));
            var synced = Assert.Single(DataVault.LibraryCollection, l => l.Name == "Synced");

            File.WriteAllText(song, "changed");
            vm.ReplaceFiles = false;
            vm.SyncCommand.Execute(null);
            Assert.Equal("changed", File.ReadAllText(song));
            vm.ReplaceFiles = true;
            vm.SyncCommand.Execute(null);
            Assert.Equal("first", File.ReadAllText(song));
            Sync.Settings.UpdateSettingsFile();
            Assert.Equal(folder, Sync.Load().LocalSyncSource);
            Directory.Delete(Path.GetDirectoryName(song), true);
            DataVault.LibraryCollection.Remove(synced);
        }

        [Fact]
        public void GroupsTabDeletesLabelsAndTheRestAreKept()
        {
            var vm = new LabelPreferenceVM();
            // Adding picks a WPF colour: the labels are added here as the add commands add them.
            DataVault.SlideLabels.Insert(0, new ActionLabel("Chorus"));
            DataVault.SlideLabels.Insert(1, new ActionLabel("Bridge"));
            DataVault.GroupLabels.Add(new GroupLabel("Verse"));
            vm.DeleteSlideLabelCommand.Execute(new[] { DataVault.SlideLabels[0] });

            Assert.Contains(new SlideLabelCollection(), l => l.Text == "Bridge");
            Assert.DoesNotContain(new SlideLabelCollection(), l => l.Text == "Chorus");
            vm.DeleteGroupLabelCommand.Execute(new[] { DataVault.GroupLabels[^1] });
            Assert.DoesNotContain(new GroupLabelCollection(), l => l.Text == "Verse");
        }

        [Fact]
        public void ScreensTabSetsTheCoreAndKeepsTheClockSource()
        {
            var manager = new CoreManager(new ProCoreInstance(null));
            var vm = new ScreensPreferenceVM(manager);
            vm.ShowScreenStats = true;
            vm.DisableBlackmagicGroups = true;
            vm.IgnoreBackgroundColors = true;
            Assert.True(manager.ProCore.ShowStats && manager.ProCore.BlackmagicGroupsDisabled);
            var opened = false;
            vm.ShowScreenConfig += () => opened = true;
            vm.ShowScreenConfigCommand.Execute(null);
            Assert.True(opened);

            manager.ProCore.AttachClockInput(new ProClockSourceInfo { UUID = "genlock", Name = "Genlock", IsInput = true });
            vm.IsTabActive = true;
            var clock = (ClockSourceVM)vm.ClockSourceVM;
            var input = Assert.Single(clock.Inputs);
            clock.SelectClockSourceCommand.Execute(input);
            Assert.Equal("genlock", manager.ProCore.ClockSourceID);

            Advanced.Settings.UpdateSettingsFile();
            Display.Settings.UpdateSettingsFile();
            Assert.True(Advanced.Load().ShowScreenStats && Advanced.Load().IgnoreBackgroundColors);
            var reloaded = new ClockSourceVM(new CoreManager(new ProCoreInstance(null)).ClockSourceService);
            Assert.Equal("genlock", reloaded.SelectedClockSource.UUID);
            Assert.Equal("Input Genlock (disconnected)", reloaded.SelectedClockSourceName);
        }

        [Fact]
        public void BaseFolderChangeMovesEveryDocument()
        {
            // AdvancedPreferenceVM's timers are WPF's: the move it starts is driven here as it starts it.
            var target = Path.Combine(Path.GetTempPath(), "ProPresenterTests-Moved");
            if (Directory.Exists(target))
            {
                Directory.Delete(target, true);
            }
            Directory.CreateDirectory(target);
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "ProPresenterTests-ToMove"));
            var song = Path.Combine(CommonPaths.Libraries, "Default", "Song.json");
            Directory.CreateDirectory(Path.GetDirectoryName(song));
            File.WriteAllText(song, "song");
            Assert.True(PermissionChecker.HasReadWritePermission(target));

            var process = new ChangeDirectoryProcess(target, null);
            var done = new ManualResetEventSlim();
            process.Completed += p => done.Set();
            process.Start();
            Assert.True(done.Wait(5000));
            Assert.Equal(target, CommonPaths.Base);
            Assert.Equal("song", File.ReadAllText(Path.Combine(target, "Libraries", "Default", "Song.json")));
            Assert.False(File.Exists(song));
        }

        [Fact]
        public void AudioTabPicksDevicesAndDelays()
        {
            var vm = new AudioPreferenceVM();
            var speakers = Assert.Single(vm.WaveOutDevices);
            vm.BusCount = 8;
            vm.SelectInspectorDeviceCommand.Execute(speakers);
            Assert.False(vm.MonitorOnMains);
            Assert.Equal("Speakers", vm.MonitorDestinationDisplayName);
            vm.SelectNoMainDeviceCommand.Execute(null);
            Assert.True(vm.DisableMainOutputDevice);
            vm.MainDelay = TimeSlice.FromSeconds(0.5);
            vm.SDINDIEnabled = true;

            Display.Settings.UpdateSettingsFile();
            var loaded = Display.Load().Audio;
            Assert.Equal((8, "wasapi-default", true), (loaded.BusCount, loaded.MonitorOutputDestination.DeviceID, loaded.SdiNdiOutputActive));
            Assert.Equal(0.5, loaded.MainOutputDestination.Routing.ChannelSet[1].Delay.TotalSeconds);
            vm.SelectMonitorOnMainsCommand.Execute(null);
            Assert.Equal("Listen on main output", vm.MonitorDestinationDisplayName);
        }

        [Fact]
        public void DevicesTabAddsConnectsAndMapsMIDIDevices()
        {
            // CommunicationsVM keeps its WPF settings window: its commands' calls are made here on the same output.
            var output = new CommunicationOutput(new CoreManager(new ProCoreInstance(null)));
            output.Devices.Clear();
            Assert.True(output.Devices.CanAddMIDIDevice);
            output.Devices.AddMIDIDevice();
            output.Devices.AddMIDIDevice();
            Assert.False(output.Devices.CanAddMIDIDevice);
            var device = output.Devices[0];
            device.Connect();
            Assert.True(device.IsConnected);
            output.Devices.RemoveDevice(device);
            Assert.False(device.IsConnected);
            Assert.Equal("MIDI Port 2", Assert.Single(Communications.Settings.Devices).Name);

            output.MIDIMappings.AutoFill(60);
            Assert.Equal(61, output.MIDIMappings[1].Value);
            output.MIDIMappings.AutoFillBlocks();
            output.MIDIMappings.AssignNumberToMIDIAction(MIDIAction.NextSlide, 5);
            Communications.Settings.UpdateSettingsFile();
            var loaded = Communications.Load();
            Assert.Equal((5, 13), (loaded.MIDIMap[MIDIAction.NextSlide], loaded.MIDIMap[MIDIAction.ClearSlide]));
        }

        [Fact]
        public void GeneralSettingsAndTheCCLIReportAreKept()
        {
            // GeneralPreferenceVM keeps its WPF report window: what its properties and commands set is driven here.
            var manager = new CoreManager(new ProCoreInstance(null));
            manager.IsContiguousActive = true;
            DataVault.CCLIPresentation.License = "12345";
            DataVault.CCLIPresentation.Display = true;
            General.Settings.CCLILayoutData.Text = "Used by permission";
            General.Settings.CCLILayoutData.Tokens.Clear();
            General.Settings.CCLILayoutData.Tokens.Add(new CCLIToken(CCLITokenType.SongTitle));
            General.Settings.CCLIReport.Add(new CCLIReportEntry { Title = "Amazing Grace", Author = "Newton" });
            var export = Path.Combine(Base, "CCLIData.txt");
            General.Settings.CCLIReport.Export(export);
            Assert.Contains("Amazing Grace\tNewton", File.ReadAllText(export));

            General.Settings.UpdateSettingsFile();
            var loaded = General.Load();
            Assert.Equal(("12345", true, true), (loaded.CCLI.License, loaded.CCLI.Display, loaded.ContiguousPlaylist));
            Assert.Equal(CCLITokenType.SongTitle, ((CCLIToken)Assert.Single(loaded.CCLILayoutData.Tokens)).Type);
            General.Settings.CCLIReport.Clear();
        }
    }
}
