/*
 * Tests the preference tabs' view models, or the objects beneath them where a tab would open a WPF
 * window, and reads the results back. Most tests change a value through a tab, call
 * UpdateSettingsFile on the settings class and Load it again to see what was written to disk. The
 * constructor points CommonPaths at one base folder shared by the whole class, loads the localized
 * strings with the invariant culture and routes every message dialog to a presenter that records
 * the message and answers with the default button; Dispose removes that presenter. Because
 * settings and DataVault are static, some tests undo their own changes at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Pro.Common.FileSystem;
using Pro.Common.Time;
using Pro.DO.Triggering;
using Pro.Localization;
using Pro.ssAPI;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.Controller.NetworkAPI.Receive;
using ProPresenter.Controller.Outputs;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.DO;
using ProPresenter.DO.CCLI;
using ProPresenter.DO.ChangeDirectory;
using ProPresenter.DO.Communication.MIDI;
using ProPresenter.DO.Label;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Sync.Local;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Preferences;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The tabs as PreferencesVM builds them (or beneath, where they make WPF windows); settings read back.</summary>
    public class PreferencesTests : IDisposable
    {
        /// <summary>
        /// Static, so all tests of this class share one base folder instead of one per test.
        /// </summary>
        private static readonly string Base = Path.Combine(Path.GetTempPath(), "ProPresenterTests-Preferences-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _messages = new();
        private readonly CoreManager _manager;

        public PreferencesTests()
        {
            CommonPaths.ChangeBaseFolder(Base);
            _manager = new CoreManager(new ProCoreInstance(null));
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            // Answering with the default button keeps prompts from blocking, and the recorded
            // messages let the network test count them.
            MessageDialogService.Presenter = r => { _messages.Add(r.Message); return r.DefaultButton; };
        }

        public void Dispose() => MessageDialogService.Presenter = null;

        [Fact]
        public void GeneralSettingsAndTheCCLIReportAreKept()
        {
            var g = General.Settings;
            // Both values are read back from the saved General settings, as ContiguousPlaylist and
            // CCLI.License.
            _manager.IsContiguousActive = true;
            DataVault.CCLIPresentation.License = "12345";
            // Leaves a single SongTitle token, so the loaded layout must hold exactly that one.
            g.CCLILayoutData.Tokens.Clear();
            g.CCLILayoutData.Tokens.Add(new CCLIToken(CCLITokenType.SongTitle));
            g.CCLIReport.Add(new CCLIReportEntry { Title = "Amazing Grace", Author = "Newton" });
            var export = Path.Combine(Base, "CCLIData.txt");
            // Exported before Clear, so the file keeps the entry as a tab-separated title and
            // author.
            g.CCLIReport.Export(export);
            g.CCLIReport.Clear();
            Assert.Contains("Amazing Grace\tNewton", File.ReadAllText(export));

            g.UpdateSettingsFile();
            var loaded = General.Load();
            Assert.Equal(("12345", true), (loaded.CCLI.License, loaded.ContiguousPlaylist));
            Assert.Equal(CCLITokenType.SongTitle, ((CCLIToken)Assert.Single(loaded.CCLILayoutData.Tokens)).Type);
        }

        [Fact]
        public void GroupsTabDeletesLabelsAndKeepsTheRest()
        {
            // Made before the labels are reset, so the delete commands act on the list as it
            // stands when they run.
            var vm = new LabelPreferenceVM();
            DataVault.SlideLabels.Clear();
            DataVault.SlideLabels.Insert(0, new ActionLabel("Chorus"));
            DataVault.SlideLabels.Add(new ActionLabel("Bridge"));
            DataVault.GroupLabels.Add(new GroupLabel("Verse"));
            // The commands take arrays of labels: this deletes the first slide label and the last
            // group label.
            vm.DeleteSlideLabelCommand.Execute(new[] { DataVault.SlideLabels[0] });
            vm.DeleteGroupLabelCommand.Execute(new[] { DataVault.GroupLabels[^1] });

            // A newly built collection holds only Bridge and no Verse group label.
            Assert.Equal("Bridge", Assert.Single(new SlideLabelCollection()).Text);
            Assert.DoesNotContain(new GroupLabelCollection(), l => l.Text == "Verse");

            DataVault.SlideLabels[0].Text = "Ending"; // the name edited in the list
            // A rename made on the DataVault list shows up in a new collection as well.
            Assert.Equal("Ending", Assert.Single(new SlideLabelCollection()).Text);
        }

        [Fact]
        public void ScreensTabSetsTheCoreAndKeepsTheClockSource()
        {
            var vm = new ScreensPreferenceVM(_manager);
            vm.ShowScreenStats = true;
            vm.DisableBlackmagicGroups = true;
            // Both setters pass through to ProCore.
            Assert.True(_manager.ProCore.ShowStats && _manager.ProCore.BlackmagicGroupsDisabled);
            // The input is attached before the tab turns active; the clock source VM's Inputs then
            // holds just this one.
            _manager.ProCore.AttachClockInput(new ProClockSourceInfo { UUID = "genlock", Name = "Genlock", IsInput = true });
            vm.IsTabActive = true;
            var clock = (ClockSourceVM)vm.ClockSourceVM;
            clock.SelectClockSourceCommand.Execute(Assert.Single(clock.Inputs));
            Assert.Equal("genlock", _manager.ProCore.ClockSourceID);

            // Contains rather than Equal, since the stored value only has to include the input's
            // UUID.
            Assert.Contains("genlock", Display.Settings.SelectedClockSource);
        }

        [Fact]
        public void AudioTabPicksDevicesAndDelays()
        {
            var vm = new AudioPreferenceVM();
            // The single wave-out device becomes the monitor destination, the main device is
            // switched off and the main delay lands on channel 1 of the main routing; all are
            // checked after a save and load.
            vm.BusCount = 8;
            vm.SelectInspectorDeviceCommand.Execute(Assert.Single(vm.WaveOutDevices));
            vm.SelectNoMainDeviceCommand.Execute(null);
            vm.MainDelay = TimeSlice.FromSeconds(0.5);

            Display.Settings.UpdateSettingsFile();
            var loaded = Display.Load().Audio;
            Assert.Equal((8, "wasapi-default", true, 0.5), (loaded.BusCount, loaded.MonitorOutputDestination.DeviceID, loaded.DisableMainOutputDevice, loaded.MainOutputDestination.Routing.ChannelSet[1].Delay.TotalSeconds));
        }

        [Fact]
        public void InputTabKeepsItsInputsAcrossRestarts()
        {
            var vm = new InputPreferenceVM(_manager, new InputPreferenceService());
            // Emptied first so the inputs added below are numbered 1.
            OutputVault.AvailableLiveVideoInputs.InputCount = 0;
            OutputVault.AvailableAudioInputs.Clear();
            vm.AddVideoInputCommand.Execute(null);
            vm.AddAudioInputCommand.Execute(null);

            Display.Settings.UpdateSettingsFile();
            var loaded = Display.Load();
            Assert.Equal(("Video Input 1", "Audio Input 1"), (Assert.Single(loaded.VideoInputs).Name, Assert.Single(loaded.AudioInputs).Name));
        }

        [Fact]
        public void DevicesTabAddsConnectsAndMapsMIDIDevices()
        {
            var output = new CommunicationOutput(_manager);
            output.Devices.Clear();
            // Two devices are added; removing the first disconnects it and leaves only the second,
            // named "MIDI Port 2".
            output.Devices.AddMIDIDevice();
            output.Devices.AddMIDIDevice();
            var device = output.Devices[0];
            device.Connect();
            Assert.True(device.IsConnected);
            output.Devices.RemoveDevice(device);
            Assert.False(device.IsConnected);

            // Auto-fill is expected to give ClearSlide the value 13 in the saved map.
            output.MIDIMappings.AutoFillBlocks();
            Communications.Settings.UpdateSettingsFile();
            var loaded = Communications.Load();
            Assert.Equal(("MIDI Port 2", 13), (Assert.Single(loaded.Devices).Name, loaded.MIDIMap[MIDIAction.ClearSlide]));
        }

        [Fact]
        public void NetworkPortBlankIsTheDefaultAndPasswordsAreChecked()
        {
            NetworkPreferenceVM.AssignServerStateHandler(new ServerStateHandler(Network.Settings)); // as Entry.Run makes it
            var vm = new NetworkPreferenceVM(null, null); // NetworkLinkVM's own prompt is WPF
            // IpAddress is read from the network settings.
            Network.Settings.LocalIPAddress = "192.168.1.20";
            Assert.Equal("192.168.1.20", vm.IpAddress);
            vm.IsEnableNetwork = true;
            // A blank port stores the default, 52273.
            vm.Port = null;
            Assert.Equal(52273, Network.Settings.NetworkPort);
            vm.Port = 60000;
            (vm.IsController, vm.IsObserver) = (true, true);
            // An empty controller password fails, and so do equal controller and observer
            // passwords; each failure shows one message, hence two in all.
            vm.ControllerPassword = "";
            Assert.False(vm.ValidatePassword());
            (vm.ControllerPassword, vm.ObserverPassword) = ("same", "same");
            Assert.False(vm.ValidatePassword());
            Assert.Equal(2, _messages.Count);
            vm.ObserverPassword = "other";
            // Different passwords pass.
            Assert.True(vm.ValidatePassword());

            Network.Settings.UpdateSettingsFile();
            Assert.Equal((60000, "other"), (Network.Load().NetworkPort, Network.Load().ProRemoteObserverPassword));
        }

        [Fact]
        public void SyncUpThenDownRestoresALibrary()
        {
            // Both repositories share one SyncDataProvider, so what the remote side writes up the
            // local side reads back down.
            var provider = new SyncDataProvider();
            var vm = new LocalSyncPreferenceVM(new SyncController(new RemoteFileRepository(provider),
                new LocalFileRepository(provider, new ssAPIOutput(_manager).OutputConfiguration), new SyncActionProvider()));
            var folder = Fresh("ProPresenterTests-SyncFolder");
            // A library folder with one file, which the sync must carry out and bring back.
            var song = Path.Combine(CommonPaths.Libraries, "Synced", "Song.json");
            Directory.CreateDirectory(Path.GetDirectoryName(song));
            File.WriteAllText(song, "first");

            vm.Source = folder;
            vm.IncludeLibraries = true;
            (vm.SyncUp, vm.SyncDown) = (true, false);
            // Syncs up, deletes the local library, then syncs down: the file comes back and a
            // "Synced" library is listed.
            vm.SyncCommand.Execute(null);
            Directory.Delete(Path.GetDirectoryName(song), true);
            (vm.SyncUp, vm.SyncDown) = (false, true);
            vm.SyncCommand.Execute(null);
            Assert.Equal("first", File.ReadAllText(song));
            var synced = Assert.Single(DataVault.LibraryCollection, l => l.Name == "Synced");

            File.WriteAllText(song, "changed");
            // Without ReplaceFiles a down sync keeps the local change; with it the synced copy
            // "first" wins.
            vm.ReplaceFiles = false;
            vm.SyncCommand.Execute(null);
            Assert.Equal("changed", File.ReadAllText(song));
            vm.ReplaceFiles = true;
            vm.SyncCommand.Execute(null);
            Assert.Equal("first", File.ReadAllText(song));
            Sync.Settings.UpdateSettingsFile();
            Assert.Equal(folder, Sync.Load().LocalSyncSource);
            // Removes the library from disk and from DataVault, which the other tests of this
            // class share.
            Directory.Delete(Path.GetDirectoryName(song), true);
            DataVault.LibraryCollection.Remove(synced);
        }

        [Fact]
        public void ServicesTabShowsEachSignIn()
        {
            // The constructor takes the WPF dispatcher: the tab is read on a VM made without it.
            App.Settings.PCOSessionCookie = null;
            // GetUninitializedObject skips the constructor, so only the _manager field set by
            // reflection is there for the label properties to read.
            var vm = (ServicesPreferenceVM)RuntimeHelpers.GetUninitializedObject(typeof(ServicesPreferenceVM));
            typeof(ServicesPreferenceVM).GetField("_manager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, _manager);
            // While signed out all three sign-ins read "Log In".
            Assert.All(new[] { vm.PCOLoginLabel, vm.SongSelectLoginLabel, vm.MultiTracksLoginLabel }, l => Assert.Equal("Log In", l));

            var folder = Services.Settings.PlanningCenterFolderPath;
            // Authorize reads the accounts file from this folder, which must exist before the file
            // is written.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Accounts.json"), "{\"me@church.org\":\"secret\"}");
            Assert.True(_manager.PCOConsumer.Authorize("me@church.org", "secret"));
            Assert.Equal(("Log Out", "me@church.org"), (vm.PCOLoginLabel, vm.PCOUsername));
            Assert.Equal("Log In", vm.SongSelectLoginLabel);
            // Signs out again so the session left in the static settings doesn't carry into
            // another test.
            _manager.PCOConsumer.Deauthorize();
        }

        [Fact]
        public void TheTabsStringsAreThere()
        {
            // A string that differs from its own key shows the key was found in the loaded
            // resources.
            Assert.All(new[] { "LABEL_PREFERENCES_DEFAULT_NEW_LABEL_NAME_title", "LABEL_PREFERENCES_DEFAULT_NEW_GROUP_NAME_title", "GENERAL_PREFERENCES_CCLI_REPORTING_RESET_ALERT_message" },
                k => Assert.NotEqual(k, LocalizedStrings.Get(k)));
            // The two arguments fill the note and the velocity.
            Assert.Equal("Last note received: 60 (velocity 100)", LocalizedStrings.Get("DEVICES_PREFERENCES_MIDI_MAP_LAST_NOTE_label", 60, 100));
        }

        [Fact]
        public void ImportDefaultsAreSavedAndLoadBack()
        {
            // Setting a property on the VM writes it straight to Import.Settings, which the save
            // and load then show.
            var vm = new ImportPreferenceVM { VideoLayer = ImportLayer.Foreground, ImportDurationType = ImportDurationType.Fixed };

            Import.Settings.UpdateSettingsFile();
            Assert.Equal((ImportLayer.Foreground, ImportDurationType.Fixed), (Import.Load().VideoLayer, Import.Load().ImportDurationType));

            // An imported file takes them: into the media bin, and dropped on a presentation.
            (vm.ImageDurationTime, vm.ImageNextBehavior, vm.ForegroundScaleBehavior) = (TimeSlice.FromSeconds(7), CompletionTargetType.Next, ScaleBehavior.Stretch);
            (vm.VideoPlaybackBehavior, vm.VideoEndBehavior, vm.VideoNextBehavior) = (PlaybackBehaviorType.Stop, EndBehaviorType.FadeToBlack, CompletionTargetType.First);
            // Empty files are enough for ImportMedia to make cues from their extensions.
            Directory.CreateDirectory(Base);
            var (image, video) = (Path.Combine(Base, "a.png"), Path.Combine(Base, "b.mp4"));
            File.WriteAllText(image, "");
            File.WriteAllText(video, "");
            var playlist = new VisualPlaylist();
            var imageCue = playlist.ImportMedia(image);
            var videoCue = playlist.ImportMedia(video);
            // The image goes to the background even though video imports to the foreground; it
            // takes the 7 second duration and Next, and Fill rather than the foreground Stretch.
            Assert.Equal((TriggerLayer.Background, 7.0, CompletionTargetType.Next, ScaleBehavior.Fill),
                (imageCue.MediaAction.TriggerLayer, imageCue.MediaAction.Duration.TotalSeconds, imageCue.CompletionTarget.Type, imageCue.MediaAction.VisualMedia.Drawing.ScaleBehavior));
            Assert.Equal((TriggerLayer.Foreground, PlaybackBehaviorType.Stop, EndBehaviorType.FadeToBlack, CompletionTargetType.First, ScaleBehavior.Stretch),
                (videoCue.MediaAction.TriggerLayer, videoCue.MediaAction.VideoMedia.Transport.PlaybackBehaviorType, videoCue.MediaAction.VideoMedia.Video.EndBehavior, videoCue.CompletionTarget.Type, videoCue.MediaAction.VisualMedia.Drawing.ScaleBehavior));
            // A video dropped on a presentation takes the foreground layer too.
            var dropped = new PresentationMediaFileProvider(new[] { new FileInfo(video) }, null, false).GetActions();
            Assert.Equal(TriggerLayer.Foreground, Assert.Single(dropped).TriggerLayer);
            // The media bin's import command puts the video on the foreground as well.
            var bin = new MediaLibraryVM(_manager, new ssAPIOutput(_manager)); // the bin's own Import and drop
            bin.ImportFilesCommand.Execute(new[] { video });
            Assert.Equal(TriggerLayer.Foreground, Assert.Single(((VisualPlaylist)bin.PlaylistVM.SelectedPlaylist).Items).MediaAction.TriggerLayer);
            (vm.VideoLayer, vm.ImportDurationType, vm.VideoPlaybackBehavior) = (ImportLayer.Background, ImportDurationType.None, PlaybackBehaviorType.Loop);
        }

        [Fact]
        public void BaseFolderChangeMovesEveryDocument()
        {
            // Fresh first, then a new base folder, so only this test's documents are moved.
            var target = Fresh("ProPresenterTests-Moved-" + Guid.NewGuid().ToString("N"));
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "ProPresenterTests-ToMove-" + Guid.NewGuid().ToString("N")));
            var song = Path.Combine(CommonPaths.Libraries, "Default", "Song.json");
            Directory.CreateDirectory(Path.GetDirectoryName(song));
            File.WriteAllText(song, "song");
            var log = Path.Combine(CommonPaths.Logs, "ProPresenter.log");
            Directory.CreateDirectory(CommonPaths.Logs);
            File.WriteAllText(log, "log");
            Assert.True(PermissionChecker.HasReadWritePermission(target));
            // The move runs in the background; the test waits up to five seconds for Completed.
            var process = new ChangeDirectoryProcess(target, null);
            var done = new ManualResetEventSlim();
            process.Completed += p => done.Set();
            process.Start();
            Assert.True(done.Wait(5000));
            Assert.Equal(target, CommonPaths.Base);
            Assert.Equal("song", File.ReadAllText(Path.Combine(target, "Libraries", "Default", "Song.json")));
            Assert.False(File.Exists(song));
            // The log stays behind at the old place while the song is moved.
            Assert.True(File.Exists(log)); // its file is open while the program runs

            // A move that fails still completes, puts the files back and keeps the base folder.
            var blocked = Fresh("ProPresenterTests-Blocked-" + Guid.NewGuid().ToString("N"));
            // A folder named Song.json at the target blocks copying the file, so the move fails;
            // Error is set, the base folder stays and the song is still at the first target.
            Directory.CreateDirectory(Path.Combine(blocked, "Libraries", "Default", "Song.json"));
            process = new ChangeDirectoryProcess(blocked, null);
            done.Reset();
            process.Completed += p => done.Set();
            process.Start();
            Assert.True(done.Wait(5000));
            Assert.NotNull(process.Error);
            Assert.Equal(target, CommonPaths.Base);
            Assert.True(File.Exists(Path.Combine(target, "Libraries", "Default", "Song.json")));
        }

        /// <summary>
        /// Deletes any folder left by an earlier run and creates it again empty, returning its full
        /// path.
        /// </summary>
        private static string Fresh(string name)
        {
            var folder = Path.Combine(Path.GetTempPath(), name);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            return Directory.CreateDirectory(folder).FullName;
        }
    }
}
