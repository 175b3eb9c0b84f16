using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Pro.Common.Time;
using Pro.DO.Triggering;
using Pro.ssAPI;
using Pro.UI.Components;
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
using ProPresenterCore.ProCore.Interop;
using ProPresenterCore.ProCore.Interop.Triggering.Types;
using Xunit;

namespace ProPresenter.Tests
{
    public class MediaBinTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pp-media-" + Guid.NewGuid());
        private readonly CoreManager _manager = new CoreManager(new ProCoreInstance(null));
        private readonly MediaLibraryVM _vm;

        public MediaBinTests()
        {
            CommonPaths.ChangeBaseFolder(_folder);
            Directory.CreateDirectory(_folder);
            _vm = new MediaLibraryVM(_manager, new ssAPIOutput(_manager));
        }

        public void Dispose() => MessageDialogService.Presenter = null;

        private MediaPlaylistVM Bin => (MediaPlaylistVM)_vm.PlaylistVM;

        /// <summary>An MP4 whose movie header says it lasts the seconds.</summary>
        private string Mp4(string name, int seconds, string folder = null)
        {
            var path = Path.Combine(folder ?? _folder, name + ".mp4");
            var be = new Func<int, byte[]>(v => BitConverter.GetBytes(v).Reverse().ToArray());
            File.WriteAllBytes(path, new[] { be(16), "ftypisom"u8.ToArray(), be(0), be(36), "moov"u8.ToArray(), be(28), "mvhd"u8.ToArray(), new byte[12], be(1000), be(seconds * 1000) }
                .SelectMany(b => b).ToArray());
            return path;
        }

        private VisualPlaylist Import(params string[] files)
        {
            _vm.AddPlaylistCommand.Execute(null);
            _vm.ImportFilesCommand.Execute(files);
            return (VisualPlaylist)Bin.SelectedPlaylist;
        }

        [Fact]
        public void PlaylistsAreSavedSelectedSearchedDuplicatedAndDeleted()
        {
            var playlist = Import(Mp4("Ocean", 5), Mp4("Forest", 5));
            Assert.Equal(playlist.ID, DO.Preferences.App.Settings.SelectedMediaPlaylist);
            Bin.SearchText = "oce";
            Assert.Equal(new[] { "Ocean" }, _vm.Items.Select(c => c.Name));
            Bin.SelectedPlaylists.Add(playlist);
            Bin.DuplicatePlaylistCommand.Execute(null);
            _vm.AddFolderCommand.Execute(null);
            Assert.Equal(3, Bin.Playlists.Count);
            var folder = (VisualGroupPlaylist)Bin.Playlists[2];
            folder.InsertChild(0, new VisualPlaylist { Name = "Inner" });

            var saved = new VisualPlaylistCollection();
            Assert.Equal(new[] { 2, 2 }, saved.Playlists.Take(2).Select(p => p.Items.Count));
            Assert.Equal("Inner", ((VisualGroupPlaylist)saved[2]).Children.Single().Name);

            Bin.DeletePlaylistCommand.Execute(null);
            Assert.Equal(2, Bin.Playlists.Count);
            Assert.Equal(2, new VisualPlaylistCollection().Count);
        }

        [Fact]
        public void HotFolderFollowsItsFolderAndLiveVideoInputsAreAdded()
        {
            var hot = Directory.CreateDirectory(Path.Combine(_folder, "Hot")).FullName;
            Mp4("B", 3, hot);
            _vm.AddHotFolderCommand.Execute(hot);
            var playlist = (SmartPlaylist)Bin.SelectedPlaylist;
            Mp4("A", 3, hot);
            for (var i = 0; i < 50 && playlist.Items.Count < 2; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(new[] { "A", "B" }, playlist.Items.Select(c => c.Name));

            _vm.AddPlaylistCommand.Execute(null);
            Bin.AddLiveVideoMediaCommand.Execute(new LiveVideoInput { Name = "Camera 1" });
            var cue = ((VisualPlaylist)Bin.SelectedPlaylist).Items.Single();
            Assert.Equal("Camera 1", cue.MediaAction.Name);
            _vm.TriggerMediaItemCommand.Execute(cue);
            Assert.Same(cue, _manager.ActiveLiveVideo);
        }

        [Fact]
        public void ImportedMediaIsCopiedIntoTheMediaFolderWithItsMetadata()
        {
            DO.Preferences.Advanced.Settings.ManageMediaAutomatically = true;
            var cue = Import(Mp4("Clip", 20)).Items.Single();
            Assert.Equal(Path.Combine(CommonPaths.MediaAssets, "Clip.mp4"), cue.MediaAction.Media.Path);
            Assert.True(File.Exists(cue.MediaAction.Media.Path));
            Assert.Equal(TimeSpan.FromSeconds(20), cue.MediaAction.VideoMedia.Metadata.Duration);
            Assert.Equal(new FileInfo(cue.MediaAction.Media.Path).Length, cue.MediaAction.VideoMedia.Metadata.FileSize);
        }

        [Fact]
        public void TriggerPutsTheCueOnItsLayerAndNextPreviousStepThroughTheBin()
        {
            var items = Import(Mp4("One", 5), Mp4("Two", 5), Mp4("Three", 5)).Items;
            _vm.TriggerMediaItemCommand.Execute(items[0]);
            Assert.Same(items[0].MediaAction.Media, _manager.ProCore.GetLayerContent(ProLayerIndex.Background));
            _vm.TriggerNextBackgroundCommand.Execute(null);
            Assert.Same(items[1], _manager.ActiveMediaBinBackground);
            _vm.TriggerPreviousBackgroundCommand.Execute(null);
            Assert.Same(items[0], _manager.ActiveMediaBinBackground);

            Bin.SelectedPlaylistItems.Add(items[2]);
            Bin.SetMediaTargetLayerCommand.Execute(TriggerLayer.Foreground);
            _vm.TriggerMediaItemCommand.Execute(items[2]);
            Assert.Same(items[2].MediaAction.Media, _manager.ProCore.GetLayerContent(ProLayerIndex.ProLayerGraphics2));
            Assert.Same(items[0], _manager.ActiveMediaBinBackground);
        }

        [Fact]
        public void PerCueSettingsAndCompletionTargetNext()
        {
            var items = Import(Mp4("One", 10), Mp4("Two", 10), Mp4("Three", 10)).Items;
            Bin.SelectedPlaylistItem = items[0];
            Bin.SelectedPlaylistItems.Add(items[0]);
            Bin.SetMediaScaleBehaviorCommand.Execute(ScaleBehavior.Stretch);
            Bin.SetEndBehaviorTypeCommand.Execute(EndBehaviorType.FadeToBlack);
            MessageDialogService.Presenter = r => DefaultButtons.OK;
            Bin.SetPlaybackCommand.Execute(PlaybackBehaviorType.Loop);
            Bin.SetSoftLoopDurationCommand.Execute((TimeSlice?)TimeSlice.FromSeconds(2));
            var video = items[0].MediaAction.VideoMedia;
            Assert.Equal((ScaleBehavior.Stretch, EndBehaviorType.FadeToBlack, PlaybackBehaviorType.Normal, true), (video.Drawing.ScaleBehavior, video.Video.EndBehavior, video.Transport.PlaybackBehaviorType, video.Video.SoftLoop));
            Assert.Equal(TimeSlice.FromSeconds(2), Bin.SoftLoopTargetTime);

            Bin.SetCompletionCueCommand.Execute(items[2]);
            Assert.Equal(items[2].ID, Bin.CueCompletionTargetCueID);
            Bin.SetCompletionTargetCommand.Execute(CompletionTargetType.NextCue);
            Assert.Equal(CompletionTargetType.Next, Bin.CueCompletionTargetType);
            Assert.IsType<Pro.DO.Triggering.CompletionTargets.NextTarget>(new VisualPlaylistCollection().Playlists.First().Items[0].CompletionTarget);

            _vm.TriggerMediaItemCommand.Execute(items[0]);
            _manager.ProCore.AdvanceAudio(11);
            Assert.Same(items[1], _manager.ActiveMediaBinBackground);
            _manager.ProCore.AdvanceAudio(11);
            Assert.Same(items[1], _manager.ActiveMediaBinBackground);
        }

        [Fact]
        public void DroppedFolderOfMediaMakesGroupedSlidesInOrder()
        {
            var a = Directory.CreateDirectory(Path.Combine(_folder, "Verse")).FullName;
            var b = Directory.CreateDirectory(Path.Combine(_folder, "Chorus")).FullName;
            var files = new[] { Mp4("1", 1, a), Mp4("2", 1, a), Mp4("3", 1, b) }.Select(f => new FileInfo(f));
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
            Assert.Equal(Path.Combine(CommonPaths.MediaAssets, "3.mp4"), fill.Path);
        }

        [Fact]
        public void TransportPlaysPausesAndScrubsTheReportedPosition()
        {
            var transport = new TransportStatusVM(_manager);
            var bar = transport.PresentationStatusVM;
            var items = Import(Mp4("One", 20), Mp4("Two", 20)).Items;
            items[0].CompletionTarget = new Pro.DO.Triggering.CompletionTargets.NextTarget();
            _vm.TriggerMediaItemCommand.Execute(items[0]);
            Assert.True(bar.IsEnabled);
            _manager.ProCore.AdvanceAudio(5);
            Assert.InRange(bar.PlayPosition, 25, 30);
            Assert.Equal(MediaStatus.Playing, bar.PlaybackStatus);

            bar.PauseCommand.Execute(null);
            _manager.ProCore.AdvanceAudio(5);
            Assert.Equal(MediaStatus.Stopped, bar.PlaybackStatus);
            Assert.InRange(bar.CurrentTimeStr, "00:00:05", "00:00:06");

            bar.BeginScrubCommand.Execute(null);
            bar.ScrubCommand.Execute(50.0);
            bar.EndScrubCommand.Execute(null);
            Assert.Equal("00:00:10", bar.CurrentTimeStr);
            bar.JumpForward15SecondsCommand.Execute(null);
            Assert.Equal("00:00:00", bar.RemainingTimeStr);
            bar.GotoPositionCommand.Execute(null);
            Assert.Equal("00:00:10", bar.RemainingTimeStr);

            Assert.True(bar.WillAutoAdvance);
            transport.CancelGotoNextCommand.Execute(null);
            Assert.False(bar.WillAutoAdvance);
            bar.PlayCommand.Execute(null);
            _manager.ProCore.AdvanceAudio(11);
            Assert.Same(items[0], _manager.ActiveMediaBinBackground);

            _manager.TriggerSlideOnStageDisplayOnly(true);
            transport.CancelSlideOnStageDisplayOnlyCommand.Execute(null);
            Assert.False(transport.SlideOnStageDisplayOnly);
        }

        /// <summary>Slides a drop goes into, with the groups given to them.</summary>
        private class Slides : IActionRepoContainer, IActionRepositoryGroupStrategy
        {
            public List<SlideCue> Cues { get; } = new List<SlideCue>();

            public List<string> Groups { get; } = new List<string>();

            public Pro.Common.Components.Reversibility.UndoStack UndoStack { get; } = new Pro.Common.Components.Reversibility.UndoStack();

            public void Insert(IEnumerable<IActionRepository> repos, IActionRepository target, bool before) => Cues.AddRange(repos.Cast<SlideCue>());

            public void AssignGroup(IActionRepoContainer container, string groupName, IEnumerable<IActionRepository> repos) => Groups.Add(groupName + " " + repos.Count());
        }
    }
}
