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
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pp-media-" + Guid.NewGuid());
        private readonly CoreManager _manager = new(new ProCoreInstance(null));
        private readonly MediaLibraryVM _vm;

        public MediaBinTests()
        {
            CommonPaths.ChangeBaseFolder(_folder);
            Directory.CreateDirectory(_folder);
            _vm = new MediaLibraryVM(_manager, new ssAPIOutput(_manager));
        }

        public void Dispose() => MessageDialogService.Presenter = null;

        private ProCoreInstance Core => _manager.ProCore;

        private MediaPlaylistVM Bin => (MediaPlaylistVM)_vm.PlaylistVM;

        private string Mp4(string name, int seconds, string folder = null)
        {
            var path = Path.Combine(folder ?? _folder, name + ".mp4");
            Func<int, byte[]> be = v => BitConverter.GetBytes(v).Reverse().ToArray();
            File.WriteAllBytes(path, new[] { be(16), "ftypisom"u8.ToArray(), be(0), be(36), "moov"u8.ToArray(), be(28), "mvhd"u8.ToArray(), new byte[12], be(1000), be(seconds * 1000) }
                .SelectMany(b => b).ToArray());
            return path;
        }

        private string Dir(string name) => Directory.CreateDirectory(Path.Combine(_folder, name)).FullName;

        private VisualPlaylist Import(params string[] files)
        {
            _vm.AddPlaylistCommand.Invoke();
            _vm.ImportFilesCommand.Invoke(files);
            return (VisualPlaylist)Bin.SelectedPlaylist;
        }

        [Fact]
        public void Playlists()
        {
            var playlist = Import(Mp4("Ocean", 5), Mp4("Forest", 5));
            Assert.Equal(playlist.ID, DO.Preferences.App.Settings.SelectedMediaPlaylist);
            Bin.SearchText = "oce";
            Assert.Equal(new[] { "Ocean" }, _vm.Items.Select(c => c.Name));
            Bin.SelectedPlaylists.Add(playlist);
            Bin.DuplicatePlaylistCommand.Invoke();
            _vm.AddFolderCommand.Invoke();
            Assert.Equal(3, Bin.Playlists.Count);
            ((VisualGroupPlaylist)Bin.Playlists[2]).InsertChild(0, new VisualPlaylist { Name = "Inner" });

            var saved = new VisualPlaylistCollection();
            Assert.Equal(new[] { 2, 2 }, saved.Playlists.Take(2).Select(p => p.Items.Count));
            Assert.Equal("Inner", ((VisualGroupPlaylist)saved[2]).Children.Single().Name);

            Bin.DeletePlaylistCommand.Invoke();
            Assert.Equal(2, new VisualPlaylistCollection().Count);
        }

        [Fact]
        public void HotFolderAndLiveVideo()
        {
            var hot = Dir("Hot");
            Mp4("B", 3, hot);
            _vm.AddHotFolderCommand.Invoke(hot);
            var playlist = (SmartPlaylist)Bin.SelectedPlaylist;
            Mp4("A", 3, hot);
            SpinWait.SpinUntil(() => playlist.Items.Count == 2, 5000);
            Assert.Equal(new[] { "A", "B" }, playlist.Items.Select(c => c.Name));

            _vm.AddPlaylistCommand.Invoke();
            Bin.AddLiveVideoMediaCommand.Invoke(new LiveVideoInput { Name = "Camera 1" });
            var cue = ((VisualPlaylist)Bin.SelectedPlaylist).Items.Single();
            _vm.TriggerMediaItemCommand.Invoke(cue);
            Assert.Same(cue, _manager.ActiveLiveVideo);
        }

        [Fact]
        public void ImportCopiesWithMetadata()
        {
            DO.Preferences.Advanced.Settings.ManageMediaAutomatically = true;
            var cue = Import(Mp4("Clip", 20)).Items.Single();
            Assert.StartsWith(CommonPaths.MediaAssets, cue.MediaAction.Media.Path);
            Assert.Equal(TimeSpan.FromSeconds(20), cue.MediaAction.VideoMedia.Metadata.Duration);
        }

        [Fact]
        public void TriggerGoesToItsLayerAndNextPreviousStep()
        {
            var items = Import(Mp4("One", 5), Mp4("Two", 5), Mp4("Three", 5)).Items;
            _vm.TriggerMediaItemCommand.Invoke(items[0]);
            Assert.Same(items[0].MediaAction.Media, Core.GetLayerContent(ProLayerIndex.Background));
            _vm.TriggerNextBackgroundCommand.Invoke();
            Assert.Same(items[1], _manager.ActiveMediaBinBackground);
            _vm.TriggerPreviousBackgroundCommand.Invoke();
            Assert.Same(items[0], _manager.ActiveMediaBinBackground);

            Bin.SelectedPlaylistItems.Add(items[2]);
            Bin.SetMediaTargetLayerCommand.Invoke(TriggerLayer.Foreground);
            _vm.TriggerMediaItemCommand.Invoke(items[2]);
            Assert.Same(items[2].MediaAction.Media, Core.GetLayerContent(ProLayerIndex.ProLayerGraphics2));
        }

        [Fact]
        public void PerCueSettingsAndCompletionTargetNext()
        {
            var items = Import(Mp4("One", 10), Mp4("Two", 10), Mp4("Three", 10)).Items;
            Bin.SelectedPlaylistItems.Add(Bin.SelectedPlaylistItem = items[0]);
            Bin.SetMediaScaleBehaviorCommand.Invoke(ScaleBehavior.Stretch);
            Bin.SetEndBehaviorTypeCommand.Invoke(EndBehaviorType.FadeToBlack);
            MessageDialogService.Presenter = r => DefaultButtons.OK;
            Bin.SetPlaybackCommand.Invoke(PlaybackBehaviorType.Loop);
            Bin.SetSoftLoopDurationCommand.Invoke((TimeSlice?)TimeSlice.FromSeconds(2));
            var v = items[0].MediaAction.VideoMedia;
            Assert.Equal((ScaleBehavior.Stretch, EndBehaviorType.FadeToBlack, true), (v.Drawing.ScaleBehavior, v.Video.EndBehavior, v.Video.SoftLoop));

            Bin.SetCompletionCueCommand.Invoke(items[2]);
            Assert.Equal(items[2].ID, Bin.CueCompletionTargetCueID);
            Bin.SetCompletionTargetCommand.Invoke(CompletionTargetType.NextCue);
            Assert.Equal(CompletionTargetType.Next, Bin.CueCompletionTargetType);
            Assert.IsType<NextTarget>(new VisualPlaylistCollection().Playlists.First().Items[0].CompletionTarget);

            _vm.TriggerMediaItemCommand.Invoke(items[0]);
            Core.AdvanceAudio(11);
            Assert.Same(items[1], _manager.ActiveMediaBinBackground);
        }

        [Fact]
        public void DroppedFolderMakesGroupedSlidesInOrder()
        {
            var a = Dir("Verse");
            var files = new[] { Mp4("1", 1, a), Mp4("2", 1, a), Mp4("3", 1, Dir("Chorus")) }.Select(f => new FileInfo(f));
            var container = new Slides();
            new MediaActionHandler(new PresentationMediaActionRepositoryProvider(), container)
                .ExecuteWithGrouping(MediaActionProviderFactory.Create(files, (DO.Presentation.PresentationBase)null, false), container, null, true, false);
            Assert.Equal(new[] { "1", "2", "3" }, container.Cues.Select(c => c.SlideAction.Label.Text));
            Assert.Equal(new[] { "Verse 2", "Chorus 1" }, container.Groups);

            MediaAction added = null;
            new MediaStrategy(m => added = m).AddMediaAction(files.First().FullName);
            Assert.Equal(files.First().FullName, added.Media.Path);
            MediaBase fill = null;
            new FillMediaProvider(new FillMediaValidator(), () => "", () => CommonPaths.MediaAssets).GetMedia(new[] { files.Last().FullName }, m => fill = m);
            Assert.StartsWith(CommonPaths.MediaAssets, fill.Path);
        }

        [Fact]
        public void TransportMovesTheReportedPosition()
        {
            var transport = new TransportStatusVM(_manager);
            var bar = transport.PresentationStatusVM;
            var items = Import(Mp4("One", 20), Mp4("Two", 20)).Items;
            items[0].CompletionTarget = new NextTarget();
            _vm.TriggerMediaItemCommand.Invoke(items[0]);
            Core.AdvanceAudio(5);
            Assert.True(bar.IsEnabled && bar.PlayPosition >= 25 && bar.PlaybackStatus == MediaStatus.Playing);

            bar.PauseCommand.Invoke();
            Core.AdvanceAudio(5);
            Assert.Equal((MediaStatus.Stopped, "00:00:05"), (bar.PlaybackStatus, bar.CurrentTimeStr));

            bar.BeginScrubCommand.Invoke();
            bar.ScrubCommand.Invoke(50.0);
            bar.EndScrubCommand.Invoke();
            Assert.Equal("00:00:10", bar.CurrentTimeStr);
            bar.JumpForward15SecondsCommand.Invoke();
            Assert.Equal("00:00:00", bar.RemainingTimeStr);
            bar.GotoPositionCommand.Invoke();
            Assert.Equal("00:00:10", bar.RemainingTimeStr);

            Assert.True(bar.WillAutoAdvance);
            transport.CancelGotoNextCommand.Invoke();
            Assert.False(bar.WillAutoAdvance);
            bar.PlayCommand.Invoke();
            Core.AdvanceAudio(11);
            Assert.Same(items[0], _manager.ActiveMediaBinBackground);

            _manager.TriggerSlideOnStageDisplayOnly(true);
            transport.CancelSlideOnStageDisplayOnlyCommand.Invoke();
            Assert.False(_manager.SlideOnStageDisplayOnly);
        }

        private class Slides : IActionRepoContainer, IActionRepositoryGroupStrategy
        {
            public readonly List<SlideCue> Cues = new();
            public readonly List<string> Groups = new();

            public Pro.Common.Components.Reversibility.UndoStack UndoStack => null;

            public void Insert(IEnumerable<IActionRepository> repos, IActionRepository target, bool before) => Cues.AddRange(repos.Cast<SlideCue>());

            public void AssignGroup(IActionRepoContainer container, string groupName, IEnumerable<IActionRepository> repos) => Groups.Add(groupName + " " + repos.Count());
        }
    }
}
