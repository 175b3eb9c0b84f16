/*
 * Drives the cue inspector's view model against a core built with a null argument. It checks that
 * edits made through the inspector's sub-models reach both the media objects and the core's
 * inspector layer and settings. Each test writes a tiny media file into a fresh temporary folder
 * and makes it the active cue. It then reads results back through the core's layer content, render
 * views, transport status and named inspector settings. The constructor points CommonPaths at that
 * folder before the view model is built, and swaps the static dialog presenter for a counter that
 * Dispose removes.
 */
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
using ProPresenter.DO.Effects;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using Pro.DO.Effects;
using ProPresenter.UI.CueInspector;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.CueInspector;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    public class CueInspectorTests : IDisposable
    {
        /// <summary>
        /// Every layer assertion in this class reads this one layer, the one the inspector loads
        /// its cue into.
        /// </summary>
        private const ProLayerIndex Layer = ProLayerIndex.VisualCueInspectorMedia;
        /// <summary>
        /// xUnit builds the class once for each test, so each test gets its own GUID-named folder
        /// and never meets another test's files or saved presets.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pp-" + Guid.NewGuid())).FullName;
        private readonly CoreManager _manager = new(new ProCoreInstance(null));
        private readonly CueInspectorVM _vm;
        /// <summary>
        /// Counts only dialogs whose title is null or empty; the preset test expects exactly one
        /// such alert, for a duplicate save.
        /// </summary>
        private int _alerts;

        public CueInspectorTests()
        {
            CommonPaths.ChangeBaseFolder(_folder);
            _vm = new CueInspectorVM(_manager, new ssAPIOutput(_manager));
            // Answering with the default button lets commands that ask a question go on without a
            // window.
            MessageDialogService.Presenter = r => { _alerts += string.IsNullOrEmpty(r.Title) ? 1 : 0; return r.DefaultButton; };
        }

        /// <summary>
        /// The presenter is static, so it is cleared here to keep this instance's counter from
        /// answering dialogs in later tests.
        /// </summary>
        public void Dispose() => MessageDialogService.Presenter = null;

        private ProCoreInstance Core => _manager.ProCore;

        /// <summary>
        /// These casts throw if the view model exposes another sub-model type, which fails the test
        /// at once.
        /// </summary>
        private PropertiesVM Props => (PropertiesVM)_vm.PropertiesVM;
        private EffectsVM Fx => (EffectsVM)_vm.EffectsVM;
        private CIMediaControlVM Control => (CIMediaControlVM)_vm.CIMediaControlVM;
        /// <summary>
        /// Reads a named value back from the core; this is how the tests see what reached the
        /// inspector player.
        /// </summary>
        private object Setting(string name) => Core.GetInspectorSetting(name);

        /// <summary>
        /// First throws when no available effect has the ID. Passing a target makes the call
        /// replace that effect instead of appending.
        /// </summary>
        private void Add(string effect, EffectParameters target = null) => Fx.UpdateEffectCommand.Invoke(new EffectCommandParameters { NewEffect = Fx.AvailableEffects.First(e => e.ID == effect), TargetEffectParameters = target, IsReplace = target != null });

        // A 20 s MP4 (ftyp, moov/mvhd, a 25 fps video trak: mdia/mdhd, hdlr, minf/stbl/stts) or a 100x50 PNG header.
        private MediaCue Media(MediaBase media, string file, params int[] words)
        {
            // Each int is turned into bytes and reversed, so on a little-endian machine every word
            // is written most significant byte first, in listed order. The path is moved into the
            // test folder and then set as the media's source.
            File.WriteAllBytes(file = Path.Combine(_folder, file), words.SelectMany(w => BitConverter.GetBytes(w).Reverse()).ToArray());
            media.UpdateSource((RelativePath)file, true);
            return new MediaCue(media);
        }

        /// <summary>
        /// The name defaults to clip; the preset test passes a and b so its two cues get distinct
        /// files.
        /// </summary>
        private MediaCue Video(string name = "clip") => Media(new VideoMedia(), name + ".mp4", 16, 0x66747970, 0x69736f6d, 0, 140, 0x6d6f6f76, 28, 0x6d766864, 0, 0, 0, 1000, 20000,
            104, 0x7472616b, 96, 0x6d646961, 28, 0x6d646864, 0, 0, 0, 25, 500, 20, 0x68646c72, 0, 0, 0x76696465, 40, 0x6d696e66, 32, 0x7374626c, 24, 0x73747473, 0, 1, 500, 1);

        /// <summary>
        /// The unchecked cast is needed because the first word is above int.MaxValue. The crop
        /// checks in the properties test rely on this image's width and height.
        /// </summary>
        private MediaCue Image() => Media(new VisualMedia { MediaType = MediaType.Image }, "still.png", unchecked((int)0x89504e47), 0x0d0a1a0a, 13, 0x49484452, 100, 50);

        [Fact]
        public void InspectingLoadsTheInspectorLayerAndClosingClearsIt()
        {
            var cue = _vm.ActiveMediaCue = Video();
            // Loading with the cue's ID should put its media action on the inspector layer and
            // create exactly one render view.
            _vm.LoadCIOutputCommand.Invoke(new CreateRenderViewParameters { ScreenID = cue.ID });
            Assert.Equal((cue.MediaAction, 1), (Core.GetLayerContent(Layer), Core.RenderViews.Count));

            // Closing must clear the active cue and the layer; unloading with the same ID removes
            // the render view again.
            _vm.CloseCICommand.Invoke();
            _vm.UnloadCIOutputCommand.Invoke(new DestroyRenderViewParameters { ScreenID = cue.ID });
            Assert.Equal((null, null), (Core.GetLayerContent(Layer), _vm.ActiveMediaCue));
            Assert.Empty(Core.RenderViews);
        }

        [Fact]
        public void AMissingFileIsRelinkedAndInspected()
        {
            var cue = Video();
            var moved = cue.MediaAction.Media.Path + ".moved.mp4";
            // Moving the file away before the cue is inspected leaves a path that no longer
            // exists. The inspector must then report the file invalid, offer relink and load
            // nothing.
            File.Move(cue.MediaAction.Media.Path, moved);
            _vm.ActiveMediaCue = cue;
            Assert.True(!_vm.IsMediaFileValid && _vm.RelinkMediaCommand.CanExecute(null));
            Assert.Null(Core.GetLayerContent(Layer));

            // Points the media at the moved file, as relinking would.
            cue.MediaAction.Media.UpdateSource((RelativePath)moved, true);
            // The cue is cleared and set again so the inspector loads it anew; a 20 s duration
            // then shows the moved file's header was read.
            _vm.ActiveMediaCue = null;
            _vm.ActiveMediaCue = cue;
            Assert.Equal((true, 20.0, cue.MediaAction), (_vm.IsMediaFileValid, cue.MediaAction.MediaDuration.TotalSeconds, Core.GetLayerContent(Layer)));
        }

        [Fact]
        public void InfoShowsAndRenamesTheMedia()
        {
            var (input, live, info) = (new LiveVideoInput(), new MediaCue(new LiveVideoMedia()), (InfoVM)_vm.InfoVM);
            _vm.ActiveMediaCue = live;
            info.VideoInput = input;
            // Setting the input on the info model must write through to the active live cue.
            Assert.Same(input, live.LiveVideoInput);

            var cue = _vm.ActiveMediaCue = Video();
            // Renaming must change both the media action's name and the cue's name.
            info.RenameMediaCommand.Invoke("Intro");
            Assert.Equal(("Intro", "Intro", "MP4", 20.0, 25.0, cue.MediaAction.Media.Path), (cue.MediaAction.Name, cue.Name, info.FileType, info.Duration.TotalSeconds, info.FPS, info.FilePath));

            // Scrub takes a percentage: 25 percent of the 20 s clip is 5 s, which becomes the
            // video's thumbnail time.
            Control.ScrubCommand.Invoke(25.0);
            info.SetToCurrentFrameCommand.Invoke();
            Assert.Equal(5, ((VideoMedia)cue.MediaAction.Media).ThumbnailTime, 3);
        }

        [Fact]
        public void PropertiesReachTheMediaAndTheInspectorPlayerButNotACropLeavingNoPicture()
        {
            var (cue, props) = (_vm.ActiveMediaCue = Image(), Props);
            var drawing = ((VisualMedia)cue.MediaAction.Media).Drawing;
            (props.ScaleBehavior, props.FlipHorizontally, props.Rotation, props.PlayRate, props.DelayTime) = (ScaleBehavior.Stretch, true, NativeRotation.Rotate90, 2, TimeSlice.FromSeconds(3));
            Assert.Equal((ScaleBehavior.Stretch, true, 3.0), (drawing.ScaleBehavior, drawing.FlipHorizontally, cue.MediaAction.DelayTime.TotalSeconds));
            // Settings come back boxed, so PlayRate 2 is compared as the double 2.0.
            Assert.Equal(new object[] { ScaleBehavior.Stretch, NativeRotation.Rotate90, 2.0 }, new[] { "ScaleBehavior", "NativeRotation", "PlayRate" }.Select(Setting));

            // Rule: a crop inset leaving no picture is refused.
            props.CropTop = 20;
            // On the 50-high image, a top inset of 20 moves the crop's origin down to 20 and
            // leaves a height of 30.
            Assert.Equal((new Vector2<double>(0, 20), new Vector2<double>(100, 30)), (props.CropPosition, props.CropSize));
            // A bottom inset of 30 would leave 50 - 20 - 30 = 0 rows, so the crop size must stay
            // 100 by 30.
            props.CropBottom = 30;
            Assert.Equal(new Vector2<double>(100, 30), props.CropSize);
        }

        [Fact]
        public void AudioFadesAndRoutingReachTheInspectorPlayer()
        {
            var cue = Video();
            var media = (VideoMedia)cue.MediaAction.Media;
            // The fade is set on the media before the cue is inspected, so the inspector must pick
            // it up when it loads.
            media.Transport.ShouldFadeIn = true;
            media.Transport.FadeIn = TimeSlice.FromSeconds(2);
            _vm.ActiveMediaCue = cue;
            Assert.Equal(2.0, Setting("FadeIn"));
            Assert.True(_vm.AudioVM.ShouldFadeIn);
            _vm.AudioVM.ShouldFadeIn = false; // Edited in the inspector.
            // Turning the fade off must send 0 s rather than keep the 2 s length.
            Assert.Equal(0.0, Setting("FadeIn"));

            ((AudioVM)_vm.AudioVM).AudioMap.SetMapped(MediaChannel.Left, Bus.Bus2, true);
            // The setting is an array of channel-to-bus pairs, and it must include the newly
            // mapped pair of left channel to Bus2.
            Assert.Contains(new KeyValuePair<MediaChannel, Bus>(MediaChannel.Left, Bus.Bus2), (KeyValuePair<MediaChannel, Bus>[])Setting("AudioMap"));
        }

        [Fact]
        public void EffectsAreAddedReplacedAndRemoved()
        {
            _vm.ActiveMediaCue = Video();
            // Blur is appended, then replaced by Sepia in the first place, then appended again,
            // giving Sepia then Blur.
            Add("Blur");
            Add("Sepia", Fx.MediaEffects.First());
            Add("Blur");
            Assert.Equal(new[] { "Sepia", "Blur" }, (string[])Setting("Effects"));
            Fx.RemoveEffectCommand.Invoke(new EffectCommandParameters { TargetEffectParameters = Fx.MediaEffects.First() });
            Assert.Equal(new[] { "Blur" }, Fx.MediaEffects.Select(e => e.Description.ID));
            Fx.RemoveAllEffectsCommand.Invoke();
            Assert.Empty((string[])Setting("Effects"));
        }

        [Fact]
        public void PresetsAreSavedAppliedAndRemovedFromTheirMedia()
        {
            // Both cues sit in one playlist made through DataVault, so their effects can later be
            // read back from stored playlists.
            var (playlist, first, second) = ((VisualPlaylist)DataVault.VisualPlaylistCollection.CreatePlaylist(), Video("a"), Video("b"));
            playlist.AddItem(first);
            playlist.AddItem(second);
            _vm.ActiveMediaCue = first;
            Add("Sepia");
            Fx.SaveAsNewEffectPresetCommand.Invoke();
            var preset = Assert.Single(Fx.PresetCollection);
            // Saving links the media's effects to the new preset by its ID and writes the preset
            // file.
            Assert.Equal((preset.ID, true), (Fx.MediaEffects.ID, File.Exists(EffectsPresetCollection.FilePath)));

            Fx.SaveAsNewEffectPresetCommand.Invoke();
            // Saving the same effects as a new preset again brings one untitled alert and no
            // second preset.
            Assert.Equal((1, 1), (_alerts, Fx.PresetCollection.Count));

            // Rule: the bin keeps its items' effects; a preset saved again or renamed is written.
            Add("Blur");
            Fx.SaveEffectsPresetCommand.Invoke();
            preset.Name = "Warm";
            // A new collection is built instead of reading DataVault's, so this count comes from
            // what was stored.
            Assert.Equal(2, ((VideoMedia)new VisualPlaylistCollection().Playlists.Last().Items[0].MediaAction.Media).Drawing.Effects.Count());
            Assert.Equal(("Warm", 2), (new EffectsPresetCollection().Single().Name, new EffectsPresetCollection().Single().Count()));

            _vm.ActiveMediaCue = second;
            Fx.SetEffectsPresetCommand.Invoke(preset);
            // Applying the preset to the second cue copies its two effects and links them by the
            // preset's ID; unlinking clears that ID.
            Assert.Equal((2, preset.ID), (Fx.MediaEffects.Count(), Fx.MediaEffects.ID));
            Fx.UnlinkPresetCommand.Invoke();
            Assert.Null(Fx.MediaEffects.ID);
            // Applied again so that both cues are linked when the preset is removed.
            Fx.SetEffectsPresetCommand.Invoke(preset);

            Fx.RemoveEffectsPresetCommand.Invoke(preset);
            Assert.Empty(Fx.PresetCollection);
            // Removing the preset must strip its effects from every media it was linked to.
            Assert.All(new[] { first, second }, c => Assert.Empty(((VideoMedia)c.MediaAction.Media).Drawing.Effects));
        }

        [Fact]
        public void TransportFollowsTheInspectorLayerAndItsInAndOutPoints()
        {
            _vm.ActiveMediaCue = Video();
            var c = Control;
            c.PlayCIMediaCommand.Invoke();
            Assert.True(c.IsPlaying);
            c.PauseCIMediaCommand.Invoke();

            c.BeginScrubCommand.Invoke();
            c.ScrubCommand.Invoke(50.0);
            c.EndScrubCommand.Invoke();
            // Scrubbing to 50 percent gives 10 s. Jumping 15 s forward would reach 25 s, so the
            // time stops at the clip's 20 s end.
            c.JumpForward15SecondsCommand.Invoke();
            Assert.Equal(20, c.CurrentTime.TotalSeconds, 3);
            c.GoToCIMediaStartCommand.Invoke();
            c.StepCIMediaForwardCommand.Invoke();
            // From the start, one step forward is expected to move 1/30 s.
            Assert.Equal(1 / 30.0, c.CurrentTime.TotalSeconds, 3);

            // Rule: in and out points move the reported range.
            c.ScrubCommand.Invoke(25.0);
            // The in point is set at 25 percent (5 s) and the out point at 75 percent (15 s), so
            // the reported duration becomes 10 s.
            c.SetMediaInPointCommand.Invoke();
            c.ScrubCommand.Invoke(75.0);
            c.SetMediaOutPointCommand.Invoke();
            Assert.Equal((25.0, 75.0), (c.InPosition, c.OutPosition));
            Assert.Equal(10, Props.Duration.TotalSeconds, 3);

            c.ScrubCommand.Invoke(50.0);
            // At 50 percent the time is 10 s into the full clip, with 5 s left to the 15 s out
            // point.
            Assert.Equal((10.0, 5.0), (c.CurrentTime.TotalSeconds, c.RemainingTime.TotalSeconds));
            c.GoToCIMediaStartCommand.Invoke();
            // Going to the start moves the core's transport to the in point at 5 s, not to zero.
            Assert.Equal(5, Core.GetTransportStatus(Layer).Position, 3);
        }
    }
}
