/*
 * Tests the media bin view-model and the media code under it, each test inside its own temp base
 * folder. Tests write small MP4 files with Mp4, import them into a new playlist through
 * MediaLibraryVM commands, and then check the ProCore layers, the manager's active items, the
 * preferences and the saved playlists. A freshly built VisualPlaylistCollection reads back what
 * was written, so building one serves as the disk check. Core.AdvanceAudio moves playback forward,
 * so completion targets and transport times can be seen without waiting. Dispose clears the static
 * dialog presenter that one test installs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Pro.Common.Time;
using Pro.DO.Triggering;
using Pro.DO.Triggering.CompletionTargets;
using Pro.ssAPI;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.Controller.NetworkAPI.Transmit;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Editor;
using Pro.UI.Utility;
using ProPresenterCore.ProCore.Interop;
using ProPresenterCore.ProCore.Interop.Triggering.Types;
using Xunit;

namespace ProPresenter.Tests
{
    public class MediaBinTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pp-" + Guid.NewGuid());
        private readonly CoreManager _manager = new(new ProCoreInstance(null));
        private readonly MediaLibraryVM _vm;

        public MediaBinTests()
        {
            CommonPaths.ChangeBaseFolder(_folder);
            // The view-model is built after the base folder switches, so its playlist file lands
            // in _folder.
            _vm = new MediaLibraryVM(_manager, new ssAPIOutput(_manager));
        }

        public void Dispose() => MessageDialogService.Presenter = null;

        private ProCoreInstance Core => _manager.ProCore;

        private MediaPlaylistVM Bin => (MediaPlaylistVM)_vm.PlaylistVM;

        // An MP4 of the length: "ftyp" then "moov" holding "mvhd".
        private string Mp4(string name, int seconds, string folder = null)
        {
            // With no folder given, Dir("") creates and returns the base folder itself.
            var path = Path.Combine(folder ?? Dir(""), name + ".mp4");
            // The last word grows with seconds (20 gives 20000); ImportCopiesWithMetadata reads an
            // Mp4(…, 20) back as 20 seconds.
            var words = new[] { 16, 0x66747970, 0x69736f6d, 0, 36, 0x6d6f6f76, 28, 0x6d766864, 0, 0, 0, 1000, seconds * 1000 };
            // Each int's bytes are reversed after BitConverter, so on a little-endian machine they
            // are written most significant byte first.
            File.WriteAllBytes(path, words.SelectMany(w => BitConverter.GetBytes(w).Reverse()).ToArray());
            return path;
        }

        /// <summary>
        /// CreateDirectory does nothing if the folder already exists, so Dir can be called again
        /// for the same name.
        /// </summary>
        private string Dir(string name) => Directory.CreateDirectory(Path.Combine(_folder, name)).FullName;

        private VisualPlaylist Import(params string[] files)
        {
            _vm.AddPlaylistCommand.Invoke();
            _vm.ImportFilesCommand.Invoke(files);
            // The returned playlist is the selected one, which AddPlaylistCommand has just made.
            return (VisualPlaylist)Bin.SelectedPlaylist;
        }

        [Fact]
        public void Playlists()
        {
            var playlist = Import(Mp4("Ocean", 5), Mp4("Forest", 5));
            // Importing stores the selected playlist's ID in the app preferences.
            Assert.Equal(playlist.ID, DO.Preferences.App.Settings.SelectedMediaPlaylist);
            Bin.SearchText = "oce";
            // "oce" matches "Ocean" regardless of case and hides "Forest" from Items.
            Assert.Equal(new[] { "Ocean" }, _vm.Items.Select(c => c.Name));
            Bin.SelectedPlaylists.Add(playlist);
            Bin.DuplicatePlaylistCommand.Invoke();
            // The folder becomes the third entry (index 2); the empty "Inner" playlist goes inside
            // it.
            _vm.AddFolderCommand.Invoke();
            ((VisualGroupPlaylist)Bin.Playlists[2]).InsertChild(0, new VisualPlaylist { Name = "Inner" });

            var saved = new VisualPlaylistCollection();
            // Read from disk: the original and the duplicate hold 2 items each, and the folder
            // holds none.
            Assert.Equal(new[] { 2, 2, 0 }, saved.Playlists.Select(p => p.Items.Count));

            Bin.DeletePlaylistCommand.Invoke();
            // Deleting the selected playlist leaves two entries on disk.
            Assert.Equal(2, new VisualPlaylistCollection().Count);
            // An unreadable file is not saved over.
            File.WriteAllText(saved.FilePath, "[");
            // "[" can't be parsed, and creating a playlist in a collection loaded from it leaves
            // the file as it was.
            new VisualPlaylistCollection().CreatePlaylist();
            Assert.Equal("[", File.ReadAllText(saved.FilePath));
        }

        [Fact]
        public void HotFolderAndLiveVideo()
        {
            var hot = Dir("Hot");
            Mp4("B", 3, hot);
            _vm.AddHotFolderCommand.Invoke(hot);
            var playlist = (SmartPlaylist)Bin.SelectedPlaylist;
            // "A" is written after the hot folder exists, so only the folder watcher can pick it
            // up.
            Mp4("A", 3, hot);
            // SpinUntil waits up to 5 s; its result is ignored, so a timeout shows up as the
            // assertion below failing.
            SpinWait.SpinUntil(() => playlist.Items.Count == 2, 5000);
            // Items are listed by name, A before B, not in the order the files were written.
            Assert.Equal(new[] { "A", "B" }, playlist.Items.Select(c => c.Name));

            _vm.AddPlaylistCommand.Invoke();
            Bin.AddLiveVideoMediaCommand.Invoke(new LiveVideoInput { Name = "Camera" });
            Assert.Equal("Camera", _vm.Items.Single().Name);
            _vm.TriggerMediaItemCommand.Invoke(_vm.Items.Single());
            // Triggering a live-video item makes it the manager's active live video.
            Assert.Same(_vm.Items.Single(), _manager.ActiveLiveVideo);
        }

        [Fact]
        public void ImportCopiesWithMetadata()
        {
            DO.Preferences.Advanced.Settings.ManageMediaAutomatically = true;
            var media = Import(Mp4("Clip", 20)).Items.Single().MediaAction.VideoMedia;
            // With automatic management on, the file is copied under MediaAssets and its 20-second
            // duration is read from the MP4 header.
            Assert.Equal((true, 20.0), (media.Path.StartsWith(CommonPaths.MediaAssets), media.Metadata.Duration.TotalSeconds));
        }

        [Fact]
        public void TriggerAndNextPrevious()
        {
            var items = Import(Mp4("1", 5), Mp4("2", 5), Mp4("3", 5)).Items;
            _vm.TriggerMediaItemCommand.Invoke(items[0]);
            // By default a triggered item goes to the background layer.
            Assert.Same(items[0].MediaAction.Media, Core.GetLayerContent(ProLayerIndex.Background));
            _vm.TriggerNextBackgroundCommand.Invoke();
            Assert.Same(items[1], _manager.ActiveMediaBinBackground);
            _vm.TriggerPreviousBackgroundCommand.Invoke();
            // Next and previous move through the playlist's order: item 1, then back to item 0.
            Assert.Same(items[0], _manager.ActiveMediaBinBackground);

            Bin.SelectedPlaylistItems.Add(items[2]);
            Bin.SetMediaTargetLayerCommand.Invoke(TriggerLayer.Foreground);
            _vm.TriggerMediaItemCommand.Invoke(items[2]);
            // After the target layer is set to Foreground, item 2 lands on ProLayerGraphics2.
            Assert.Same(items[2].MediaAction.Media, Core.GetLayerContent(ProLayerIndex.ProLayerGraphics2));
        }

        [Fact]
        public void PerCueSettingsAndCompletionTargetNext()
        {
            var items = Import(Mp4("1", 10), Mp4("2", 10), Mp4("3", 10)).Items;
            // The chained assignment makes items[0] both the current item and the only selected
            // one, which the Set… commands act on.
            Bin.SelectedPlaylistItems.Add(Bin.SelectedPlaylistItem = items[0]);
            Bin.SetMediaScaleBehaviorCommand.Invoke(ScaleBehavior.Stretch);
            Bin.SetEndBehaviorTypeCommand.Invoke(EndBehaviorType.FadeToBlack);
            // Any dialog raised by the commands below is answered OK with no UI.
            MessageDialogService.Presenter = r => DefaultButtons.OK;
            Bin.SetPlaybackCommand.Invoke(PlaybackBehaviorType.Loop);
            // A 2-second soft loop turns SoftLoop on for the selected video.
            Bin.SetSoftLoopDurationCommand.Invoke((TimeSlice?)TimeSlice.FromSeconds(2));
            var v = items[0].MediaAction.VideoMedia;
            Assert.Equal((ScaleBehavior.Stretch, EndBehaviorType.FadeToBlack, true), (v.Drawing.ScaleBehavior, v.Video.EndBehavior, v.Video.SoftLoop));

            Bin.SetCompletionCueCommand.Invoke(items[2]);
            // The completion cue's ID is recorded before the target type is chosen.
            Assert.Equal(items[2].ID, Bin.CueCompletionTargetCueID);
            Bin.SetCompletionTargetCommand.Invoke(CompletionTargetType.NextCue);
            // NextCue is saved as a NextTarget, read from the first saved playlist.
            Assert.IsType<NextTarget>(new VisualPlaylistCollection().Playlists.First().Items[0].CompletionTarget);

            _vm.TriggerMediaItemCommand.Invoke(items[0]);
            Core.AdvanceAudio(11);
            // Each clip is 10 s, so 11 s of playback passes the end of items[0] and completion
            // moves on to items[1].
            Assert.Same(items[1], _manager.ActiveMediaBinBackground);
        }

        [Fact]
        public void DroppedFolderMakesGroupedSlidesInOrder()
        {
            var a = Dir("Verse");
            // Two files sit in "Verse" and one in "Chorus"; the folder names become group names.
            var files = new[] { Mp4("1", 1, a), Mp4("2", 1, a), Mp4("3", 1, Dir("Chorus")) }.Select(f => new FileInfo(f));
            var container = new Slides();
            new MediaActionHandler(new PresentationMediaActionRepositoryProvider(), container)
                .ExecuteWithGrouping(MediaActionProviderFactory.Create(files, (DO.Presentation.PresentationBase)null, false), container, null, true, false);
            // Cues come out labelled by file name in drop order: 1, 2, 3.
            Assert.Equal(new[] { "1", "2", "3" }, container.Cues.Select(c => c.SlideAction.Label.Text));
            // One group per folder, each recorded by AssignGroup as name plus count: "Verse 2",
            // "Chorus 1".
            Assert.Equal(new[] { "Verse 2", "Chorus 1" }, container.Groups);

            string added = null, fill = null;
            new MediaStrategy(m => added = m.Media.Path).AddMediaAction(a + "/1.mp4");
            new FillMediaProvider(new FillMediaValidator(), () => "", () => CommonPaths.MediaAssets).GetMedia(new[] { a + "/2.mp4" }, m => fill = m.Path);
            // MediaStrategy passes the path on unchanged, while FillMediaProvider maps the file
            // into MediaAssets under the same name.
            Assert.Equal((a + "/1.mp4", CommonPaths.MediaAssets + "/2.mp4"), (added, fill));
        }

        [Fact]
        public void StoreDownloads()
        {
            DO.Preferences.Services.Settings.MediaStoreFolder = Dir("Store");
            Mp4("Loop", 2, Dir("Store/Free"));
            Mp4("P", 2, Dir("Store/Purchase"));
            var store = new UI.MediaLibrary.MediaStoreVM();
            // Every offer is downloaded, but only the one from the Free folder completes; the Done
            // flags are true, false.
            store.Offers.ToList().ForEach(store.DownloadCommand.Invoke);
            Assert.Equal("Loop", DataVault.VisualPlaylistCollection.DownloadPlaylist.Items.Single().Name);
            var saved = new VisualPlaylistCollection();
            // The saved file has Loop in its download playlist, and the download playlist is not
            // counted in Count.
            Assert.Equal(("Loop", 0), (saved.DownloadPlaylist.Items.Single().Name, saved.Count));
            Assert.Equal(new[] { true, false }, store.Downloads.Select(d => d.Done));
        }

        [Fact]
        public void TransportMovesTheReportedPosition()
        {
            var transport = new TransportStatusVM(_manager);
            var bar = transport.PresentationStatusVM;
            var items = Import(Mp4("1", 20), Mp4("2", 20)).Items;
            items[0].CompletionTarget = new NextTarget();
            _vm.TriggerMediaItemCommand.Invoke(items[0]);
            Core.AdvanceAudio(5);
            // 5 s into a 20 s clip puts the position at 25 or more, so PlayPosition runs 0–100.
            Assert.True(bar.IsEnabled && bar.PlayPosition >= 25 && bar.PlaybackStatus == MediaStatus.Playing);

            bar.PauseCommand.Invoke();
            Core.AdvanceAudio(5);
            // While paused, advancing does not move the clock off 5 s.
            Assert.Equal((MediaStatus.Stopped, "00:00:05"), (bar.PlaybackStatus, bar.CurrentTimeStr));

            bar.BeginScrubCommand.Invoke();
            bar.ScrubCommand.Invoke(50.0);
            bar.EndScrubCommand.Invoke();
            // Scrubbing to 50 of a 20 s clip gives 10 s.
            Assert.Equal("00:00:10", bar.CurrentTimeStr);
            // Linked machines are told of jumps only while the network and the link are on.
            DO.Preferences.Network.Settings.EnableNetwork = true;
            DO.Preferences.Network.Settings.EnableLink = false;
            var sent = NetworkLinkPeers.Received.Count;
            // Jumping 15 s from 10 s is held at the end, so 0 s remain; with the link off, nothing
            // is sent.
            bar.JumpForward15SecondsCommand.Invoke();
            Assert.Equal("00:00:00", bar.RemainingTimeStr);
            Assert.Equal(sent, NetworkLinkPeers.Received.Count);
            DO.Preferences.Network.Settings.EnableLink = true;
            bar.GotoPositionCommand.Invoke();
            Assert.Equal("00:00:10", bar.RemainingTimeStr);
            // With the link on, the jump is sent to linked machines as a gotoEnd command.
            Assert.StartsWith("transport/gotoEnd/", NetworkLinkPeers.Received.Last().Command);

            Assert.True(bar.WillAutoAdvance);
            transport.CancelGotoNextCommand.Invoke();
            // The NextTarget set above arms auto-advance, and the cancel command clears it for
            // this play-through.
            Assert.False(bar.WillAutoAdvance);
            bar.PlayCommand.Invoke();
            Core.AdvanceAudio(11);
            // With auto-advance cancelled, playing past the end stays on items[0].
            Assert.Same(items[0], _manager.ActiveMediaBinBackground);

            _manager.TriggerSlideOnStageDisplayOnly(true);
            transport.CancelSlideOnStageDisplayOnlyCommand.Invoke();
            Assert.False(_manager.SlideOnStageDisplayOnly);
        }

        /// <summary>
        /// Collects what the handler inserts and groups, so the grouping order and counts can be
        /// checked without a real presentation.
        /// </summary>
        private class Slides : IActionRepoContainer, IActionRepositoryGroupStrategy
        {
            public readonly List<SlideCue> Cues = new();
            public readonly List<string> Groups = new();

            public Pro.Common.Components.Reversibility.UndoStack UndoStack => null;

            /// <summary>
            /// Every inserted repository is cast to SlideCue; anything else would throw
            /// InvalidCastException.
            /// </summary>
            public void Insert(IEnumerable<IActionRepository> r, IActionRepository t, bool b) => Cues.AddRange(r.Cast<SlideCue>());

            public void AssignGroup(IActionRepoContainer c, string g, IEnumerable<IActionRepository> r) => Groups.Add(g + " " + r.Count());
        }
    }
}
