using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.Mathematics;
using Pro.Common.Time;
using Pro.DO.Audio;
using Pro.DO.Storage;
using Pro.Interprocess;
using Pro.ssAPI;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.CueInspector;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.CueInspector;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    public class CueInspectorTests : IDisposable
    {
        private const ProLayerIndex Layer = ProLayerIndex.VisualCueInspectorMedia;
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pp-" + Guid.NewGuid())).FullName;
        private readonly CoreManager _manager = new(new ProCoreInstance(null));
        private readonly CueInspectorVM _vm;
        private int _alerts;

        public CueInspectorTests()
        {
            CommonPaths.ChangeBaseFolder(_folder);
            _vm = new CueInspectorVM(_manager, new ssAPIOutput(_manager));
            MessageDialogService.Presenter = r =>
            {
                _alerts += string.IsNullOrEmpty(r.Title) ? 1 : 0;
                return r.DefaultButton;
            };
        }

        public void Dispose() => MessageDialogService.Presenter = null;

        private ProCoreInstance Core => _manager.ProCore;

        private MediaCue Video(string name = "clip", int seconds = 20)
        {
            var path = Path.Combine(_folder, name + ".mp4");
            var words = new[] { 16, 0x66747970, 0x69736f6d, 0, 36, 0x6d6f6f76, 28, 0x6d766864, 0, 0, 0, 1000, seconds * 1000 };
            File.WriteAllBytes(path, words.SelectMany(w => BitConverter.GetBytes(w).Reverse()).ToArray());
            var media = new VideoMedia();
            media.UpdateSource((RelativePath)path, true);
            return new MediaCue(media);
        }

        private MediaCue Image(int width, int height)
        {
            var path = Path.Combine(_folder, "still.png");
            var head = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' };
            File.WriteAllBytes(path, head.Concat(new[] { width, height }.SelectMany(w => BitConverter.GetBytes(w).Reverse())).ToArray());
            var media = new VisualMedia { MediaType = MediaType.Image };
            media.UpdateSource((RelativePath)path, true);
            return new MediaCue(media);
        }

        [Fact]
        public void InspectingLoadsTheInspectorLayerAndClosingClearsIt()
        {
            var cue = Video();
            _vm.ActiveMediaCue = cue;
            _vm.LoadCIOutputCommand.Invoke(new CreateRenderViewParameters { ScreenID = cue.ID });
            Assert.Same(cue.MediaAction, Core.GetLayerContent(Layer));
            Assert.Contains(cue.ID, Core.RenderViews);

            _vm.CloseCICommand.Invoke();
            _vm.UnloadCIOutputCommand.Invoke(new DestroyRenderViewParameters { ScreenID = cue.ID });
            Assert.Null(Core.GetLayerContent(Layer));
            Assert.Null(_vm.ActiveMediaCue);
            Assert.Empty(Core.RenderViews);
        }

        [Fact]
        public void AMissingFileIsRelinkedAndInspected()
        {
            var cue = Video();
            var moved = cue.MediaAction.Media.Path + ".moved.mp4";
            File.Move(cue.MediaAction.Media.Path, moved);
            _vm.ActiveMediaCue = cue;
            Assert.False(_vm.IsMediaFileValid);
            Assert.True(_vm.RelinkMediaCommand.CanExecute(null));
            Assert.Null(Core.GetLayerContent(Layer));

            // Beneath the file dialog: the media takes the chosen file, then the inspector loads it again.
            cue.MediaAction.Media.UpdateSource((RelativePath)moved, true);
            _vm.ActiveMediaCue = null;
            _vm.ActiveMediaCue = cue;
            Assert.True(_vm.IsMediaFileValid);
            Assert.Equal(20, cue.MediaAction.MediaDuration.TotalSeconds);
            Assert.Same(cue.MediaAction, Core.GetLayerContent(Layer));
        }

        [Fact]
        public void InfoShowsAndRenamesTheMedia()
        {
            var input = new LiveVideoInput { Name = "Camera" };
            var live = new MediaCue(new LiveVideoMedia());
            _vm.ActiveMediaCue = live;
            ((InfoVM)_vm.InfoVM).VideoInput = input;
            Assert.Same(input, live.LiveVideoInput);

            var cue = Video();
            _vm.ActiveMediaCue = cue;
            var info = (InfoVM)_vm.InfoVM;
            info.RenameMediaCommand.Invoke("Intro");
            Assert.Equal("Intro", cue.MediaAction.Name);
            Assert.Equal(("MP4", 20.0), (info.FileType, info.Duration.TotalSeconds));
            Assert.Equal(cue.MediaAction.Media.Path, info.FilePath);

            ((CIMediaControlVM)_vm.CIMediaControlVM).ScrubCommand.Invoke(25.0);
            info.SetToCurrentFrameCommand.Invoke();
            Assert.Equal(5, ((VideoMedia)cue.MediaAction.Media).ThumbnailTime, 3);
        }

        [Fact]
        public void PropertiesReachTheMediaAndTheInspectorPlayer()
        {
            var cue = Image(100, 50);
            _vm.ActiveMediaCue = cue;
            var props = (PropertiesVM)_vm.PropertiesVM;
            var drawing = ((VisualMedia)cue.MediaAction.Media).Drawing;
            props.ScaleBehavior = ScaleBehavior.Stretch;
            props.FlipHorizontally = true;
            props.Rotation = NativeRotation.Rotate90;
            props.PlayRate = 2;
            props.DelayTime = TimeSlice.FromSeconds(3);
            Assert.Equal((ScaleBehavior.Stretch, true), (drawing.ScaleBehavior, drawing.FlipHorizontally));
            Assert.Equal(ScaleBehavior.Stretch, Core.GetInspectorSetting("ScaleBehavior"));
            Assert.Equal(NativeRotation.Rotate90, Core.GetInspectorSetting("NativeRotation"));
            Assert.Equal(2.0, Core.GetInspectorSetting("PlayRate"));
            Assert.Equal(3, cue.MediaAction.DelayTime.TotalSeconds);
        }

        [Fact]
        public void ACropInsetLeavingNoPictureIsRefused()
        {
            _vm.ActiveMediaCue = Image(100, 50);
            var props = (PropertiesVM)_vm.PropertiesVM;
            props.CropTop = 20;
            Assert.Equal(new Vector2<double>(0, 20), props.CropPosition);
            Assert.Equal(new Vector2<double>(100, 30), props.CropSize);
            props.CropBottom = 30;
            Assert.Equal(new Vector2<double>(100, 30), props.CropSize);
        }

        [Fact]
        public void AudioFadesAndRoutingReachTheInspectorPlayer()
        {
            var cue = Video();
            var media = (VideoMedia)cue.MediaAction.Media;
            media.Transport.ShouldFadeIn = true;
            media.Transport.FadeIn = TimeSlice.FromSeconds(2);
            _vm.ActiveMediaCue = cue;
            Assert.Equal(2.0, Core.GetInspectorSetting("FadeIn"));
            Assert.True(_vm.AudioVM.ShouldFadeIn);

            ((AudioVM)_vm.AudioVM).AudioMap.SetMapped(MediaChannel.Left, Bus.Bus2, true);
            Assert.Contains(new KeyValuePair<MediaChannel, Bus>(MediaChannel.Left, Bus.Bus2), (KeyValuePair<MediaChannel, Bus>[])Core.GetInspectorSetting("AudioMap"));
        }

        [Fact]
        public void EffectsAreAddedReplacedAndRemoved()
        {
            var cue = Video();
            _vm.ActiveMediaCue = cue;
            var fx = (EffectsVM)_vm.EffectsVM;
            var blur = fx.AvailableEffects.First(e => e.ID == "Blur");
            fx.UpdateEffectCommand.Invoke(new EffectCommandParameters { NewEffect = blur });
            Assert.Equal(new[] { "Blur" }, (string[])Core.GetInspectorSetting("Effects"));
            fx.UpdateEffectCommand.Invoke(new EffectCommandParameters { TargetEffectParameters = fx.MediaEffects.First(), NewEffect = fx.AvailableEffects.First(e => e.ID == "Sepia"), IsReplace = true });
            fx.UpdateEffectCommand.Invoke(new EffectCommandParameters { NewEffect = blur });
            Assert.Equal(new[] { "Sepia", "Blur" }, (string[])Core.GetInspectorSetting("Effects"));
            fx.RemoveEffectCommand.Invoke(new EffectCommandParameters { TargetEffectParameters = fx.MediaEffects.First() });
            Assert.Equal(new[] { "Blur" }, fx.MediaEffects.Select(e => e.Description.ID));
            fx.RemoveAllEffectsCommand.Invoke();
            Assert.Empty((string[])Core.GetInspectorSetting("Effects"));
        }

        [Fact]
        public void PresetsAreSavedAppliedAndRemovedFromTheirMedia()
        {
            var playlist = (VisualPlaylist)DataVault.VisualPlaylistCollection.CreatePlaylist();
            var (first, second) = (Video("a"), Video("b"));
            playlist.AddItem(first);
            playlist.AddItem(second);
            var fx = (EffectsVM)_vm.EffectsVM;
            _vm.ActiveMediaCue = first;
            fx.UpdateEffectCommand.Invoke(new EffectCommandParameters { NewEffect = fx.AvailableEffects.First() });
            fx.SaveAsNewEffectPresetCommand.Invoke();
            var preset = Assert.Single(fx.PresetCollection);
            Assert.Equal(preset.ID, fx.MediaEffects.ID);
            Assert.True(File.Exists(ProPresenter.DO.Effects.EffectsPresetCollection.FilePath));

            fx.SaveAsNewEffectPresetCommand.Invoke();
            Assert.Equal((1, 1), (_alerts, fx.PresetCollection.Count));

            _vm.ActiveMediaCue = second;
            fx.SetEffectsPresetCommand.Invoke(preset);
            Assert.Single(fx.MediaEffects);
            fx.UnlinkPresetCommand.Invoke();
            Assert.Null(fx.MediaEffects.ID);
            fx.SetEffectsPresetCommand.Invoke(preset);

            fx.RemoveEffectsPresetCommand.Invoke(preset);
            Assert.Empty(fx.PresetCollection);
            Assert.Empty(((VideoMedia)first.MediaAction.Media).Drawing.Effects);
            Assert.Empty(((VideoMedia)second.MediaAction.Media).Drawing.Effects);
        }

        [Fact]
        public void TransportFollowsTheInspectorLayer()
        {
            _vm.ActiveMediaCue = Video();
            var control = (CIMediaControlVM)_vm.CIMediaControlVM;
            control.PlayCIMediaCommand.Invoke();
            Assert.True(control.IsPlaying);
            control.PauseCIMediaCommand.Invoke();
            Assert.False(control.IsPlaying);

            control.BeginScrubCommand.Invoke();
            control.ScrubCommand.Invoke(50.0);
            control.EndScrubCommand.Invoke();
            Assert.Equal(10, control.CurrentTime.TotalSeconds, 3);
            control.JumpForward15SecondsCommand.Invoke();
            Assert.Equal(20, control.CurrentTime.TotalSeconds, 3);
            control.GoToCIMediaStartCommand.Invoke();
            control.StepCIMediaForwardCommand.Invoke();
            Assert.Equal(1 / 30.0, control.CurrentTime.TotalSeconds, 3);
        }

        [Fact]
        public void InAndOutPointsMoveTheReportedRange()
        {
            _vm.ActiveMediaCue = Video();
            var control = (CIMediaControlVM)_vm.CIMediaControlVM;
            control.ScrubCommand.Invoke(25.0);
            control.SetMediaInPointCommand.Invoke();
            control.ScrubCommand.Invoke(75.0);
            control.SetMediaOutPointCommand.Invoke();
            Assert.Equal((25.0, 75.0), (control.InPosition, control.OutPosition));
            Assert.Equal(10, ((PropertiesVM)_vm.PropertiesVM).Duration.TotalSeconds, 3);

            control.ScrubCommand.Invoke(50.0);
            Assert.Equal((10.0, 5.0), (control.CurrentTime.TotalSeconds, control.RemainingTime.TotalSeconds));
            control.GoToCIMediaStartCommand.Invoke();
            Assert.Equal(5, Core.GetTransportStatus(Layer).Position, 3);
        }
    }
}
