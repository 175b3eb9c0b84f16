/*
 * Drives capture and Resi streaming through CoreManager, ResiPlugin, WebClient, ResiController and
 * CrashRecovery, which the constructor wires together under a temporary base folder for each test.
 * ResiData fakes the service's data by writing JSON files and a plugin version file into
 * ResiServiceFolder. InstallAndLogIn then downloads the plugin and authorizes against that data.
 * Start reproduces a capture start: it subscribes to status reports, saves recovery info, and
 * sends the serialized default stream with the Resi group id. Refused compares the localized label
 * that CaptureStartCheck returns with the expected reason key. Dispose resets the static dialog
 * presenter and signs out, because both outlive the test instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Pro.Common.Mathematics;
using Pro.Common.OAuth;
using Pro.Common.Utility;
using Pro.DO.Storage;
using Pro.SerializationInterop.RVProtoData;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Capture;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Resi;
using ProPresenter.UI.Views.Preferences.Resi;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Capture;
using ProPresenter.ViewModels.Preferences.Resi;
using ProPresenterCore.ProCore.Interop;
using Stubs.Services;
using Xunit;
using Stream = ProPresenter.DO.Capture.Stream;

namespace ProPresenter.Tests
{
    /// <summary>
    /// CaptureController, CaptureVM and the Resi VMs can't be built here (a Dispatcher, WPF brushes, Lazy windows):
    /// the jobs go through the parts beneath, built as MainLayoutVM builds them.
    /// </summary>
    public class CaptureTests : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder for each instance. xUnit builds a fresh class instance for every
        /// test, so no two tests share a base folder.
        /// </summary>
        private readonly string _base = Path.Combine(Path.GetTempPath(), "ProPresenterTests-Capture-" + Guid.NewGuid());
        /// <summary>
        /// The only audience screen. The default stream points at it, and the NO_SCREEN check moves
        /// the stream away from it.
        /// </summary>
        private readonly ScreenArrangementBase _screen = new ScreenArrangementBase { Name = "Audience" };
        private readonly CoreManager _manager;
        private readonly ResiPlugin _plugin;
        private readonly WebClient _web;
        private readonly ResiAuthorizationInteractor _login;
        private readonly ResiController _resi;
        private readonly CrashRecovery _recovery;

        /// <summary>
        /// The folders are redirected and any earlier sign-in is cleared before CoreManager is
        /// built. A new CoreManager reads the saved stream from disk, as the persistence check in
        /// the first test shows.
        /// </summary>
        public CaptureTests()
        {
            CommonPaths.ChangeBaseFolder(_base);
            Services.Settings.ResiServiceFolder = Path.Combine(_base, "Resi Service");
            ResiService.SignOut();
            _manager = new CoreManager(new ProCoreInstance(null));
            _manager.AudienceScreens.Add(_screen);
            // This is the Stream property below, so it points the default stream at the screen
            // registered just above.
            Stream.ScreenID = _screen.ID;
            // The lambda reads the destination type each time it runs, so it follows later changes
            // to the default stream instead of the value at construction.
            _plugin = new ResiPlugin(_manager.ProCore, new ErrorPrompt(() => _manager.CaptureSettings.DefaultStream.DestinationType == DestinationType.ResolumeDependent));
            // The plugin state is read through a lambda, so each check sees whether the plugin is
            // installed at that moment.
            _web = new WebClient(() => _plugin.PluginInstalled);
            var updateClient = new UpdateClient(_plugin, null, _web.GetLatestVersionDownloadLink);
            _login = new ResiAuthorizationInteractor(_web, _plugin);
            _resi = new ResiController(_plugin, updateClient, _web);
            // The stream is fetched through the lambda, so SaveLastCaptureInfo stores whatever the
            // default stream holds when it is called.
            _recovery = new CrashRecovery(() => _manager.CaptureSettings.DefaultStream);
        }

        /// <summary>
        /// Both the dialog presenter and the Resi sign-in are static. They are reset here so one
        /// test's replacement or session can't reach the next.
        /// </summary>
        public void Dispose()
        {
            MessageDialogService.Presenter = null;
            ResiService.SignOut();
        }

        /// <summary>
        /// The manager's default stream. It is the same object the view models, the proxy service
        /// and CrashRecovery work on.
        /// </summary>
        private Stream Stream => _manager.CaptureSettings.DefaultStream;

        /// <summary>
        /// CreateDirectory does nothing if the folder already exists. The method returns the full
        /// path in either case.
        /// </summary>
        private string Folder(string name) => Directory.CreateDirectory(Path.Combine(_base, name)).FullName;

        /// <summary>
        /// A string is written as-is and anything else as JSON, so "1.2" is stored raw rather than
        /// as a quoted JSON string.
        /// </summary>
        private static void Write(string file, object data)
        {
            // The directory is created first so nested paths such as plugin/version.txt can be
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, data as string ?? JsonSerializer.Serialize(data));
        }

        /// <summary>The Resi service's data: an account, a destination group, an encoder profile, plugin 1.2.</summary>
        private (Guid Group, Guid Profile) ResiData(string accountStatus = "Valid")
        {
            var service = Services.Settings.ResiServiceFolder;
            // Every call makes new ids. Calling it again therefore leaves any group or profile the
            // stream already holds pointing at ids the service no longer lists.
            var ids = (Guid.NewGuid(), Guid.NewGuid());
            // accountStatus goes into the account record. Tests pass "Expired" to get the ACCOUNT
            // refusal and "UploadForbidden" to get a forced sign-out.
            Write(Path.Combine(service, "accounts.json"), new[] { new ResiAccount { Email = "me@church.org", Password = "pw", Customer = "Church", Encoder = "PP1", Status = accountStatus } });
            Write(Path.Combine(service, "destination-groups.json"), new[] { new ResiGroupRecord { ID = ids.Item1, Name = "Web" } });
            Write(Path.Combine(service, "encoder-profiles.json"), new[] { new ResiProfileRecord { ID = ids.Item2, Name = "720p60", Width = 1280, Height = 720, FrameRate = 60, VideoBitRate = 4000000 } });
            // The version the update check reports and the download installs. The update test
            // rewrites it to 1.3.
            Write(Path.Combine(service, "plugin", "version.txt"), "1.2");
            return ids;
        }

        /// <summary>
        /// Download must come first: the sign-in test shows Authorize fails while the plugin isn't
        /// installed.
        /// </summary>
        private void InstallAndLogIn()
        {
            _resi.Download();
            Assert.True(_web.Authorize("me@church.org", "pw"));
        }

        /// <summary>
        /// A null reason expects no refusal. Otherwise the expected text is the localized label for
        /// that reason; for example, "NO_GROUP" looks up RECORDING_START_REFUSED_NO_GROUP_label.
        /// </summary>
        private void Refused(string reason, bool busy = false) => Assert.Equal(
            reason == null ? null : Pro.Localization.LocalizedStrings.Get($"RECORDING_START_REFUSED_{reason}_label"), CaptureStartCheck.GetRefusalReason(_manager, _resi, busy));

        /// <summary>What CaptureController.StartScreenCapture sends the engine.</summary>
        private ProResult Start(List<ProScreenCaptureStatus> reports)
        {
            // The handler is subscribed before starting, so the report raised during the start
            // lands in the list.
            _manager.ScreenCaptureStatusChanged += reports.Add;
            // Recovery info is saved before the engine call. The start/stop test expects
            // CaptureStopped to stay false until RemoveLastCaptureInfo is called.
            _recovery.SaveLastCaptureInfo();
            // resi is null for a stream with no Resi destination, such as plain Disk or RTMP, and
            // the group id sent is then null.
            var resi = Stream.FirstOf<ResiDestination>();
            return _manager.StartScreenCapture(new RecordRequest { Stream = Stream.Serialize(), Resi = new RecordRequest.Types.Resi { DestinationGroupId = resi?.Group.ToString() } }, out _);
        }

        /// <summary>
        /// Each destination type keeps its own settings. Switching away and back restores them, and
        /// the last choice is saved to disk.
        /// </summary>
        [Fact]
        public void DestinationSettingsAreRestoredWhenSwitchingBackAndPersist()
        {
            // DispatchProxy builds an ICaptureService whose every call goes to
            // StreamOnlyCaptureService.Invoke. Casting through object reaches the proxy instance
            // so its stream can be set.
            var service = DispatchProxy.Create<ICaptureService, StreamOnlyCaptureService>();
            ((StreamOnlyCaptureService)(object)service).Stream = Stream;
            var disk = new DiskCaptureVM(service);
            var rtmp = new RtmpCaptureVM(service);
            var folder = new RelativePath(Folder("Captures"), true);

            disk.SaveToLocation = folder;
            disk.Codec = Codec.ProResLT;
            disk.Resolution = new Vector2<uint>(1000, 500);
            disk.FrameRate = FrameRate.FPS25;
            // A custom resolution must appear in the offered list once it is set.
            Assert.Contains(new Vector2<uint>(1000, 500), disk.Resolutions);
            // The RTMP view model is edited only after the type switch, so its values land on the
            // RTMP destination.
            Stream.DestinationType = DestinationType.RTMP;
            rtmp.Address = "rtmp://live.example.com/app";
            rtmp.Key = "key";
            rtmp.Encoding = Encoding.H265;
            Stream.DestinationType = DestinationType.Resi;
            Stream.FirstOf<ResiDestination>().Group = Guid.NewGuid();
            Stream.DestinationType = DestinationType.Disk;

            // Back on Disk, the earlier disk settings return untouched by the RTMP and Resi edits
            // in between.
            Assert.Equal((Codec.ProResLT, new Vector2<uint>(1000, 500), FrameRate.FPS25, folder), (disk.Codec, disk.Resolution, disk.FrameRate, disk.SaveToLocation));
            Stream.DestinationType = DestinationType.RTMP;
            Assert.Equal(("rtmp://live.example.com/app", "key", Encoding.H265), (rtmp.Address, rtmp.Key, rtmp.Encoding));

            // A second CoreManager reads the settings from disk. RTMP is the current type, and
            // choosing H265 encoding shows up as the H265 codec on the encoder.
            var saved = new CoreManager(new ProCoreInstance(null)).CaptureSettings.DefaultStream;
            Assert.Equal((DestinationType.RTMP, "key", Codec.H265), (saved.DestinationType, saved.FirstOf<RTMPDestination>().Key, saved.Encoder.Codec));
        }

        /// <summary>
        /// The checks are tried one after another. Each expected reason is returned until its
        /// condition is met, and then the next unmet one appears.
        /// </summary>
        [Fact]
        public void StartIsRefusedWithTheReasonUntilTheChecksPass()
        {
            // With busy set, BUSY is the reason returned.
            Refused("BUSY", busy: true);
            // An id no audience screen has makes the capture screen missing.
            Stream.ScreenID = Guid.NewGuid();
            Stream.ScreenName = "Gone";
            Refused("NO_SCREEN");
            Stream.ScreenID = _screen.ID;
            // A location that doesn't exist gives NO_LOCATION. Folder creates the directory, which
            // clears it, and Disk then has nothing left to refuse.
            Stream.FirstOf<DiskDestination>().Location = new RelativePath(Path.Combine(_base, "missing"), true);
            Refused("NO_LOCATION");
            Stream.FirstOf<DiskDestination>().Location = new RelativePath(Folder("Captures"), true);
            Refused(null);

            Stream.DestinationType = DestinationType.RTMP;
            // An address without the rtmp scheme is refused as BAD_ADDRESS.
            Stream.FirstOf<RTMPDestination>().Address = "http://example.com";
            Refused("BAD_ADDRESS");
            Stream.FirstOf<RTMPDestination>().Address = "rtmp://live.example.com/app";
            // The internet check uses the real network. When offline, the test ends after
            // confirming NO_INTERNET, since the Resi checks below would be blocked by it.
            if (!InternetAccessCheck.IsInternetAvailable())
            {
                Refused("NO_INTERNET");
                return;
            }
            Refused(null);

            Stream.DestinationType = DestinationType.Resi;
            // Resi with nobody signed in.
            Refused("NOT_LOGGED_IN");
            // An Expired account still signs in, but start is then refused with ACCOUNT.
            ResiData("Expired");
            InstallAndLogIn();
            Refused("ACCOUNT");
            // Rewriting the data as Valid and authorizing again clears ACCOUNT. The stream has no
            // group yet and then no profile, so those two reasons surface in turn.
            var (group, profile) = ResiData();
            Assert.True(_web.Authorize("me@church.org", "pw"));
            Refused("NO_GROUP");
            Stream.FirstOf<ResiDestination>().Group = group;
            Refused("NO_PROFILE");
            Stream.FirstOf<ResiDestination>().Profile = profile;
            Refused(null);
            // Removing the plugin once everything else passes gives NO_PLUGIN.
            _plugin.Remove();
            Refused("NO_PLUGIN");
        }

        [Fact]
        public void StartThenStopWritesTheCaptureAndClearsTheRecoveryInfo()
        {
            // An RTMP stream with an added disk destination, so the start both connects and writes
            // a file.
            Stream.DestinationType = DestinationType.RTMP;
            Stream.FirstOf<RTMPDestination>().Address = "rtmp://live.example.com/app";
            Stream.AddDestination(new DiskDestination { Location = new RelativePath(Folder("Captures"), true) });
            var reports = new List<ProScreenCaptureStatus>();

            Assert.Equal(ProResult.NoError, Start(reports));
            Assert.False(_recovery.CaptureStopped);
            // The start raises exactly one report: Good, connected, and carrying this stream's id
            // as bytes.
            var report = Assert.Single(reports);
            Assert.Equal((State.Good, StreamStatus.Connected, Stream.ID), (report.State.ToState(), report.StreamStatus.ToStatus(), new Guid(report.StreamID.Bytes)));
            // The report's FileName points at the written capture, whose text the test expects to
            // begin with "ProPresenter capture".
            Assert.StartsWith("ProPresenter capture", File.ReadAllText(report.FileName));
            // Stopping only the local recording keeps the state Good and empties FileName on the
            // same report object, so that report is expected to change in place.
            _manager.StopLocalScreenCapture(Stream.ID);
            Assert.Equal((State.Good, ""), (report.State.ToState(), report.FileName));

            // Recovery info is removed before the full stop. Afterwards the last report is Idle
            // and CaptureStopped reads true.
            _recovery.RemoveLastCaptureInfo();
            _manager.StopScreenCapture(Stream.ID);
            Assert.Equal(State.Idle, reports.Last().State.ToState());
            Assert.True(_recovery.CaptureStopped);
        }

        [Fact]
        public void EngineReportsGiveTheStateAndLowDiskAsksWhatToDo()
        {
            var reports = new List<ProScreenCaptureStatus>();
            _manager.ScreenCaptureStatusChanged += reports.Add;
            // An engine status fed straight into ProCore, arriving as an engine report would.
            _manager.ProCore.ReportScreenCaptureStatus(new ProScreenCaptureStatus
            {
                StreamID = new ProUUID(Stream.ID),
                State = ProScreenCaptureState.kProScreenCaptureState_Error,
                StreamStatus = ProStreamStatus.RemoteReconnecting,
                DiskStatus = ProDiskStatus.Low
            });
            var report = Assert.Single(reports);
            // The engine enums come back as State, StreamStatus and DiskStatus through ToState and
            // ToStatus.
            Assert.Equal((State.Error, StreamStatus.RemoteReconnecting, DiskStatus.Low), (report.State.ToState(), report.StreamStatus.ToStatus(), report.DiskStatus.ToStatus()));

            MessageDialogRequest asked = null;
            // Replaces the static presenter to record the request and answer StopBackupOnly.
            // Dispose clears it afterwards.
            MessageDialogService.Presenter = request =>
            {
                asked = request;
                return DiskWarningButtons.StopBackupOnly;
            };
            // ShowLowSpace(true) offers three buttons and returns the presenter's answer.
            Assert.Equal(DiskWarningButtons.StopBackupOnly, new CapturePrompt().ShowLowSpace(true));
            Assert.Equal(new Enum[] { DiskWarningButtons.Stop, DiskWarningButtons.StopBackupOnly, DiskWarningButtons.Continue }, asked.Buttons);
            // ShowLowSpace(false) drops StopBackupOnly, leaving Stop and Continue.
            new CapturePrompt().ShowLowSpace(false);
            Assert.Equal(new Enum[] { DiskWarningButtons.Stop, DiskWarningButtons.Continue }, asked.Buttons);
        }

        [Fact]
        public void ResumeAfterACrashPutsBackTheSettingsAndStarts()
        {
            Stream.DestinationType = DestinationType.RTMP;
            Stream.FirstOf<RTMPDestination>().Address = "rtmp://live.example.com/app";
            // The info is saved while the stream is on RTMP. The live stream is then switched to
            // Disk, so resuming has to put RTMP back.
            _recovery.SaveLastCaptureInfo();
            Stream.DestinationType = DestinationType.Disk;

            // A second CrashRecovery plays the next launch, reading the saved info.
            var afterCrash = new CrashRecovery(() => Stream);
            var started = 0;
            afterCrash.StartCapture += () => started++;
            // Before resuming, CanStart is false and the saved type reads RTMP.
            Assert.Equal((false, DestinationType.RTMP), (afterCrash.CanStart, afterCrash.LastCaptureDestinationType));
            // CheckResumeCapture restores the RTMP settings into the stream, raises StartCapture
            // once and turns CanStart true.
            afterCrash.CheckResumeCapture();
            Assert.Equal((1, "rtmp://live.example.com/app", true), (started, Stream.FirstOf<RTMPDestination>()?.Address, afterCrash.CanStart));
        }

        [Fact]
        public void ResiSignsInOnlyWhenAskedAndSignsOutAForbiddenAccount()
        {
            ResiData();
            // Before the plugin is installed, the login command is disabled and Authorize fails
            // even with the right password.
            Assert.Equal(CredentialState.NotAuthorized, _resi.AuthorizationState);
            Assert.False(_login.CanExecute);
            Assert.False(_web.Authorize("me@church.org", "pw"));
            _resi.Download();
            // After the download, the login command follows internet availability.
            Assert.Equal(InternetAccessCheck.IsInternetAvailable(), _login.CanExecute);
            Assert.False(_web.Authorize("me@church.org", "wrong"));
            Assert.True(_web.Authorize("me@church.org", "pw"));
            // A successful sign-in fills the account fields, the groups and the profiles from the
            // service files, and the profile's 1280x720 at 60 becomes a resolution and frame rate.
            Assert.Equal((CredentialState.Ok, "Church", "PP1", AccountStatus.Valid), (_resi.AuthorizationState, _resi.UserName, _resi.EncoderName, _resi.AccountStatus));
            Assert.Equal("Web", Assert.Single(_resi.DestinationGroups).Name);
            Assert.Equal((new Vector2<uint>(1280, 720), FrameRate.FPS60), (_resi.EncoderProfiles.Single().Resolution, _resi.EncoderProfiles.Single().FrameRate));

            // Submitting the deauthorization resource ends on the unregister-uploader success
            // page. Deauthorize then clears the state and the groups.
            Assert.EndsWith("/unregisteruploader/success", WebPages.Submit(_web.GetDeauthorizationResource()));
            _web.Deauthorize();
            Assert.Equal(CredentialState.NotAuthorized, _resi.AuthorizationState);
            Assert.Empty(_resi.DestinationGroups);

            // An UploadForbidden account is left NotAuthorized right after authorizing.
            ResiData("UploadForbidden");
            _web.Authorize("me@church.org", "pw");
            Assert.Equal(CredentialState.NotAuthorized, _resi.AuthorizationState);
        }

        [Fact]
        public void PluginUpdateIsFoundDownloadedAndInstalled()
        {
            ResiData();
            // Nothing is installed yet, so there is no version.
            Assert.Equal((null, false), (_resi.PluginVersion, _resi.PluginInstalled));
            // CheckUpdate reads version.txt and reports 1.2 as available.
            Assert.Equal(new Version(1, 2), _resi.CheckUpdate());
            Assert.True(_resi.UpdateAvailable);
            _resi.Download();
            // Download installs and starts the plugin, marks it up to date and ends at progress
            // 1.0.
            Assert.Equal((new Version(1, 2), true, UpdateStatus.UpToDate, 1.0), (_resi.PluginVersion, _resi.PluginStarted, _resi.UpdateStatus, _resi.DownloadProgress));

            // Raising version.txt to 1.3 makes an update available again. Downloading installs it
            // and clears UpdateAvailable.
            Write(Path.Combine(Services.Settings.ResiServiceFolder, "plugin", "version.txt"), "1.3");
            Assert.True(_resi.CanCheckForUpdate);
            Assert.Equal(new Version(1, 3), _resi.CheckUpdate());
            Assert.True(_resi.UpdateAvailable);
            _resi.Download();
            Assert.Equal((new Version(1, 3), false), (_resi.PluginVersion, _resi.UpdateAvailable));
        }

        [Fact]
        public void WebPortalStartsAndStopsTheResiStreamAndShutdownWaitsForTheUpload()
        {
            var (group, profile) = ResiData();
            InstallAndLogIn();
            Stream.DestinationType = DestinationType.Resi;
            Stream.FirstOf<ResiDestination>().Group = group;
            Stream.FirstOf<ResiDestination>().Profile = profile;
            var requests = new List<string>();
            _resi.StartCaptureRequested += () => requests.Add("start");
            _resi.StopCaptureRequested += () => requests.Add("stop");

            // A remote start request sets RequestedStatus. Actually starting the capture is what
            // makes CurrentStatus Streaming.
            ResiService.RequestRemoteCapture(true);
            Assert.Equal(ResiStreamStatus.Streaming, _resi.RequestedStatus);
            Assert.Equal(ProResult.NoError, Start(new List<ProScreenCaptureStatus>()));
            Assert.Equal(ResiStreamStatus.Streaming, _resi.CurrentStatus);

            // Remote stop, shutdown preparation, then the capture stop. The requests arrive as
            // start then stop, and the upload ends at 1.0 with the plugin no longer started.
            ResiService.RequestRemoteCapture(false);
            _resi.PrepareForShutdown();
            _manager.StopScreenCapture(Stream.ID);
            Assert.Equal(new[] { "start", "stop" }, requests);
            Assert.Equal((1.0, false), (_resi.UploadInfo.Progress, _resi.PluginStarted));
        }
    }

    /// <summary>A capture service that has only the stream (CaptureController needs WPF here).</summary>
    public class StreamOnlyCaptureService : DispatchProxy
    {
        public Stream Stream { get; set; }

        /// <summary>
        /// Property getters arrive as get_ names. The codec list is every Codec filtered for the
        /// destination type passed as the first argument, and any other member returns null.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
        {
            "get_Stream" => Stream,
            "GetAvailableCodecs" => ((Codec[])Enum.GetValues(typeof(Codec))).AvailableFor((DestinationType)args[0]).ToArray(),
            _ => null
        };
    }
}
