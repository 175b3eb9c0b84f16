/*
 * Drives the screen and output features through their view models and controller classes against a
 * ProCoreInstance built with null, then reads the results back from that core, the CoreManager and
 * the OutputConfiguration. The constructor builds one core, a manager over it and an ssAPIOutput
 * over the manager for each test, after pointing the base folder at a fresh temporary folder.
 * Persistence is checked by building a second CoreManager over a new core and reading its
 * configuration or preferences, which finds the saved data because both use the same base folder.
 * Layer checks compare the layers left empty against the full, ordered layer list.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Pro.Editor;
using Pro.Interprocess;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.ClearGroups;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Media;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.TestPattern;
using ProPresenter.UI;
using ProPresenter.UI.OutputConfiguration;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;
using Preferences = ProPresenter.DO.Preferences;

namespace ProPresenter.Tests
{
    /// <summary>ScreenConfigVM, TestPatternVM and AudienceLookVM hold WPF types: the parts beneath their commands are driven.</summary>
    public class ScreensTests
    {
        private readonly CoreManager _manager;
        private readonly ssAPIOutput _outputController;
        private readonly ProCoreInstance _core;

        public ScreensTests()
        {
            // A Guid-named folder per test instance keeps saved configuration and preferences from
            // one test out of the next. The base folder is switched before the core and manager
            // are built, and the extra managers built inside tests read back from this same
            // folder.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid()));
            _core = new ProCoreInstance(null);
            _manager = new CoreManager(_core);
            _outputController = new ssAPIOutput(_manager);
        }

        /// <summary>
        /// Read through the controller on every access rather than kept in a field.
        /// </summary>
        private OutputConfiguration Configuration => _outputController.OutputConfiguration;

        /// <summary>
        /// Every layer value below ProLayerError, in the ascending order Enum.GetValues returns;
        /// Distinct drops repeats where two names share one value.
        /// </summary>
        private static readonly ProLayerIndex[] AllLayers = Enum.GetValues<ProLayerIndex>().Distinct().Where(l => l < ProLayerIndex.ProLayerError).ToArray();

        private void FillLayers()
        {
            // Puts content on every layer and sets the active slide, background and audio, so a
            // clear shows up both as an empty layer and as a nulled active cue.
            AllLayers.ToList().ForEach(l => _core.SetLayerContent(l, "content"));
            _manager.ActiveSlide = new ArrangedCue(new SlideCue(), null);
            _manager.ActiveBackground = new MediaCue();
            _manager.ActiveAudio = new MediaCue();
        }

        /// <summary>
        /// Filters AllLayers, so the result keeps its order, and an exact Assert.Equal against an
        /// expected array relies on that order.
        /// </summary>
        private ProLayerIndex[] EmptyLayers => AllLayers.Where(l => _core.GetLayerState(l) == ProResourceState.Empty).ToArray();

        [Fact]
        public void OutputsGoOnAndOffFromTheMenuToolbarAndPreviewAndComeBackAtStart()
        {
            // The tool bar and preview are built over the same manager so their flags can be
            // checked against what OutputVM toggled.
            var output = new OutputVM(_manager);
            var toolBar = new ToolBarVM(_manager, null);
            var preview = new ScreenPreviewVM(_manager, null);

            output.ToggleAudienceScreensCommand.Invoke();
            output.ToggleStageScreensCommand.Invoke();
            Assert.True(_core.AreScreensShown(ProScreenTarget.Audience) && _core.AreScreensShown(ProScreenTarget.Stage));
            Assert.True(toolBar.IsAudienceEnabled && toolBar.IsStageEnabled && preview.IsOutputOn);
            // The first screen held by the core carries the ID of the first audience arrangement.
            Assert.Equal(Configuration.AudienceArrangementScreens[0].ID, _core.Screens[0].ID);

            // The preview's one toggle turns the audience output off, and the tool bar then
            // reports it off too.
            preview.ToggleOutputCommand.Invoke();
            Assert.False(_core.AreScreensShown(ProScreenTarget.Audience) || toolBar.IsAudienceEnabled);

            // These static preferences are read by the next manager on startup: with first launch
            // off and audience enabled, ShowScreensOnStartup brings the audience screens back, and
            // stage comes back enabled as well.
            Preferences.App.Settings.IsFirstLaunch = false;
            Preferences.General.Settings.AudienceScreensEnabled = true;
            var next = new CoreManager(new ProCoreInstance(null));
            new OutputVM(next).ShowScreensOnStartup();
            Assert.True(next.AudienceEnable && next.ProCore.AreScreensShown(ProScreenTarget.Audience));
            Assert.True(next.StageEnable);
        }

        /// <summary>
        /// Each row names an OutputVM command property, fetched by reflection, and the layers it
        /// should empty, listed in AllLayers order. The audio row empties two layers and the
        /// announcement row two others.
        /// </summary>
        [Theory]
        [InlineData(nameof(OutputVM.ClearSlideCommand), new[] { ProLayerIndex.Slide })]
        [InlineData(nameof(OutputVM.ClearBackgroundCommand), new[] { ProLayerIndex.Background })]
        [InlineData(nameof(OutputVM.ClearPropsCommand), new[] { ProLayerIndex.Props })]
        [InlineData(nameof(OutputVM.ClearAudioCommand), new[] { ProLayerIndex.Music, ProLayerIndex.MediaAudio })]
        [InlineData(nameof(OutputVM.ClearMessagesCommand), new[] { ProLayerIndex.Messages })]
        [InlineData(nameof(OutputVM.ClearAnnouncementCommand), new[] { ProLayerIndex.Audio, ProLayerIndex.RemoteAudio })]
        public void EachClearCommandClearsOnlyItsLayer(string command, ProLayerIndex[] cleared)
        {
            var output = new OutputVM(_manager);
            FillLayers();
            ((System.Windows.Input.ICommand)typeof(OutputVM).GetProperty(command).GetValue(output)).Invoke();

            // Exact sequence equality: any extra empty layer, or the right layers in another
            // order, fails the row.
            Assert.Equal(cleared, EmptyLayers);
            // Each active cue may be nulled only by the row that clears its own layer; ActiveAudio
            // goes with the Music layer.
            Assert.Equal(cleared.Contains(ProLayerIndex.Slide), _manager.ActiveSlide == null);
            Assert.Equal(cleared.Contains(ProLayerIndex.Background), _manager.ActiveBackground == null);
            Assert.Equal(cleared.Contains(ProLayerIndex.Music), _manager.ActiveAudio == null);
        }

        [Fact]
        public void ClearAllLogoClearGroupTelestratorAndSlideOnStageOnly()
        {
            var output = new OutputVM(_manager);
            // A clear group whose only target is Presentation empties the slide layer alone and
            // drops the active slide.
            var group = new ClearGroup("Slides only");
            group.ToggleClearTarget(ClearType.Presentation);
            FillLayers();
            output.TriggerClearGroupCommand.Invoke(group);
            Assert.Equal(new[] { ProLayerIndex.Slide }, EmptyLayers);
            Assert.Null(_manager.ActiveSlide);

            // With no logo set the command is disabled; once set, the same logo object ends up on
            // the background layer.
            Assert.False(output.DisplayLogoCommand.CanExecute(null));
            _manager.Logo = new MediaAction { Media = new VisualMedia() };
            output.DisplayLogoCommand.Invoke();
            Assert.Same(_manager.Logo, _core.GetLayerContent(ProLayerIndex.Background));

            _core.HasTelestratorDrawing = true;
            output.ClearTelestratorCommand.Invoke();
            Assert.False(_core.HasTelestratorDrawing);

            // One toggle sets the flag both on the core and on the manager.
            output.ToggleSlideOnStageDisplayOnlyCommand.Invoke();
            Assert.True(_core.SlideOnStageOnly && _manager.SlideOnStageDisplayOnly);

            // Refilled because the clear group emptied the slide layer; ClearAll must then leave
            // every layer empty and drop the active audio.
            FillLayers();
            output.ClearAllCommand.Invoke();
            Assert.Equal(AllLayers, EmptyLayers);
            Assert.Null(_manager.ActiveAudio);
        }

        [Fact]
        public void ScreenConfigurationAddsChangesAssignsRemovesAndUndoes()
        {
            // The audience list starts with one Single arrangement.
            var audience = Configuration.AudienceArrangementScreens;
            var combined = audience.AddScreenArrangement(new CombinedScreenArrangement(ScreenTargetType.Audience) { Name = "Wall" });
            // Changing the type returns the arrangement to use from then on, carrying the ID of
            // the one it replaced, so later steps work on edge rather than combined.
            var edge = audience.ChangeScreenArrangementType(combined, ScreenArrangementType.EdgeBlend);
            Assert.Equal(new[] { ScreenArrangementType.Single, ScreenArrangementType.EdgeBlend }, audience.Select(a => a.ArrangementType));
            Assert.Equal(combined.ID, edge.ID);

            // A core already reports a device named Display 1; a device with IsOutput set goes to
            // the output device list, not the physical one.
            _core.AttachDevice(new ProDeviceInfo { ID = "display-2", Name = "Display 2", Width = 1280, Height = 720 });
            _core.AttachDevice(new ProDeviceInfo { ID = "sdi-1", Name = "SDI 1", IsOutput = true });
            Assert.Equal(new[] { "Display 1", "Display 2" }, PhysicalDevice.AttachedPhysicalDevices.Select(d => d.Name));
            Assert.Equal("SDI 1", OutputDevice.AvailableOutputDevices.Single().Name);

            var display = PhysicalDevice.AttachedPhysicalDevices[1];
            // Assigns the second physical display to the first screen of the edge-blend
            // arrangement, passing an empty device array and nulls for the remaining arguments.
            ScreenConfigHelper.AssignDevice(Configuration.ArrangementScreens, new DeviceBase[0], null, edge.Screens[0], display, AssignDeviceMode.Assign, null);
            Assert.Same(display, edge.Screens[0].OutputDevice);

            // Identification reaches the core once the controller flag is on, and the core records
            // the ID of the device it was shown on.
            _outputController.IdentifyScreens = true;
            _manager.ShowMonitorIdentificationOverlay(display);
            Assert.True(_core.IdentifyScreens && _core.IdentifiedDevices.Contains("display-2"));

            // Undo runs in reverse: first the device assignment, then the type change, then the
            // added arrangement, leaving one Single arrangement.
            Configuration.UndoStack.Undo();
            Assert.Null(edge.Screens[0].OutputDevice);
            Configuration.UndoStack.Undo();
            Configuration.UndoStack.Undo();
            Assert.Equal(ScreenArrangementType.Single, audience.Single().ArrangementType);
        }

        // RemoveRecordingScreenValidator asks CaptureVM, which holds a WPF window.
        private class Validator : IRemoveScreenValidator
        {
            /// <summary>
            /// The value CanRemoveScreen returns for any arrangement; the test flips it between
            /// calls.
            /// </summary>
            public bool Answer;

            public bool CanRemoveScreen(ScreenArrangementBase target) => Answer;
        }

        [Fact]
        public void TheLastScreenCantBeRemovedAndARefusedOneStays()
        {
            var audience = Configuration.AudienceArrangementScreens;
            var validator = new Validator { Answer = true };
            var operation = new RemoveScreenOperation(validator);
            // The only remaining arrangement is refused even when the validator agrees.
            Assert.False(operation.Execute(audience[0], audience, out _));
            Assert.Single(audience);

            var second = audience.AddScreenArrangement(new SingleScreenArrangement(ScreenTargetType.Audience));
            validator.Answer = false;
            // A refusal from the validator leaves the arrangement in place; once it agrees,
            // removal succeeds and hands back the first arrangement as the new selection.
            Assert.False(operation.Execute(second, audience, out _));
            validator.Answer = true;
            Assert.True(operation.Execute(second, audience, out var selection));
            Assert.Same(audience[0], selection);
            // The removal went through the configuration undo stack, so one undo brings the count
            // back to two.
            Configuration.UndoStack.Undo();
            Assert.Equal(2, audience.Count);
        }

        [Fact]
        public void AScreensDeviceAssignmentPersists()
        {
            var screen = Configuration.AudienceArrangementScreens[0];
            // Assigns the default display, whose ID is display-1, to the first audience screen
            // without any explicit save.
            ScreenConfigHelper.AssignDevice(Configuration.ArrangementScreens, new DeviceBase[0], null, screen.Screens[0], PhysicalDevice.AttachedPhysicalDevices[0], AssignDeviceMode.Assign, null);

            // A manager over a fresh core reloads the configuration from the same base folder, so
            // the device ID and arrangement ID must already have been written by the assignment.
            var reloaded = new CoreManager(new ProCoreInstance(null)).OutputConfiguration;
            Assert.Equal("display-1", reloaded.AudienceArrangementScreens[0].Screens[0].OutputDevice.ID);
            Assert.Equal(screen.ID, reloaded.AudienceArrangementScreens[0].ID);
        }

        [Fact]
        public void LooksAreAddedCopiedSavedAndMadeLiveFromTheToolbar()
        {
            var looks = Configuration.AudienceLooks;
            // The new look's screen look for the first audience arrangement hides the slide; this
            // is the setting later seen on the core.
            var look = looks.Add("Stream");
            look.GetScreenLook(Configuration.AudienceArrangementScreens[0].ID).ShowSlide = false;
            // Copy then paste at index 1 yields a look with a new ID; cutting that copy leaves
            // only the original.
            ClipboardManagerHelper.CopyFromCollection(new[] { look });
            var copy = ClipboardManagerHelper.PasteIntoCollection(looks, 1).Single();
            Assert.NotEqual(look.ID, copy.ID);
            ClipboardManagerHelper.CutFromCollection(looks, new[] { copy });
            Assert.Single(looks);

            var toolBar = new ToolBarVM(_manager, null);
            var raised = 0;
            // Counts only LiveLook notifications, which must fire exactly once for the one
            // trigger.
            toolBar.PropertyChanged += (s, e) => raised += e.PropertyName == nameof(ToolBarVM.LiveLook) ? 1 : 0;
            toolBar.TriggerLookCommand.Invoke(look);
            Assert.True(toolBar.LiveLook.IsLive(look));
            // The core receives the look's screen settings, including the ShowSlide set false
            // above.
            Assert.False(((AudienceLook)_core.AudienceLook).ScreenLooks.Single().ShowSlide);
            Assert.Equal(1, raised);

            // Editing the live copy and saving writes back into the source look, and a reload
            // shows both the saved setting and the source ID.
            Configuration.LiveLook.Live.ScreenLooks[0].ShowProps = false;
            Configuration.LiveLook.Save();
            Assert.False(look.ScreenLooks[0].ShowProps);
            var reloaded = new CoreManager(new ProCoreInstance(null)).OutputConfiguration;
            Assert.Equal(look.ID, reloaded.LiveLook.SourceID);
            Assert.False(reloaded.AudienceLooks.Single().ScreenLooks[0].ShowProps);

            // Reset ends the live state, so the look no longer counts as live.
            Configuration.LiveLook.Reset();
            Assert.False(Configuration.LiveLook.IsLive(look));
        }

        [Fact]
        public void PreviewLoadsPicksItsScreenAndShowsTheActiveLayers()
        {
            var preview = new ScreenPreviewVM(_manager, null);
            var stage = Configuration.StageArrangementScreens.AddScreenArrangement(new SingleScreenArrangement(ScreenTargetType.Stage));
            // Selecting a preview screen sets the core's preview ID, the view model's selection
            // and the saved app preference.
            preview.SetScreenIDCommand.Invoke(stage);
            Assert.Equal(stage.ID, _core.PreviewScreenID);
            Assert.Same(stage, preview.SelectedPreviewScreen);
            Assert.Equal(stage.ID, Preferences.App.Load().SelectedPreviewScreenID);
            // Removing the previewed screen moves the core's preview to the first audience
            // arrangement.
            Configuration.StageArrangementScreens.RemoveScreen(stage);
            Assert.Equal(Configuration.AudienceArrangementScreens[0].ID, _core.PreviewScreenID);

            // Render views are keyed by screen ID; unloading with that same ID leaves none.
            preview.LoadPreviewCommand.Invoke(new CreateRenderViewParameters { ScreenID = stage.ID, Handle = new IntPtr(1) });
            Assert.Contains(stage.ID, _core.RenderViews);
            preview.UnloadPreviewCommand.Invoke(new DestroyRenderViewParameters { ScreenID = stage.ID });
            Assert.Empty(_core.RenderViews);

            // Triggering the logo fills the background layer, so Background is the only active
            // layer and ClearAll is available until it runs.
            _manager.Logo = new MediaAction();
            preview.TriggerLogoCommand.Invoke();
            Assert.True(preview.IsBackgroundLayerActive && preview.IsClearAllAvailable);
            Assert.Equal(new[] { ClearType.Background }, preview.ActiveLayers);
            _manager.ClearAll();
            Assert.False(preview.IsClearAllAvailable);

            // Six groups are added and the first is hidden; the preview lists the first five of
            // the visible ones, in order.
            Enumerable.Range(0, 6).ToList().ForEach(_ => DataVault.ClearGroups.AddClearGroup());
            var hidden = DataVault.ClearGroups.First();
            hidden.IsHiddenInPreview = true;
            Assert.Equal(DataVault.ClearGroups.Where(c => c != hidden).Take(5), preview.ClearGroups);
        }

        [Fact]
        public void TestPatternsTriggerAndClearOnTheOutputsAndTheirSettingsPersist()
        {
            // The handlers append in call order, so "on off" shows that trigger fired before
            // clear, each once.
            var raised = "";
            _manager.TestPatternTriggered += () => raised += "on ";
            _manager.TestPatternCleared += () => raised += "off";
            var pattern = new BlendGridPattern(true, true, true, Preferences.Display.GridSize, false);
            _manager.TriggerTestPattern(pattern);
            Assert.Same(pattern, _core.TestPattern);
            _manager.ClearTestPattern();
            Assert.Null(_core.TestPattern);
            Assert.Equal("on off", raised);

            // The setters save at once; reloading reads the values back under the
            // TestPattern-prefixed names.
            Preferences.Display.GridSize = 0.25;
            Preferences.Display.BlackLevel = 0.1;
            Assert.Equal(0.25, Preferences.Display.Load().TestPatternGridSize);
            Assert.Equal(0.1, Preferences.Display.Load().TestPatternBlackLevel);
        }

        [Fact]
        public void TelestratorListsTheActiveDocumentsSlidesAndTriggersOne()
        {
            // Telestrator slides follow the active playlist item: a document cue over a two-slide
            // presentation gives two entries.
            var telestrator = new TelestratorVM(_manager);
            var presentation = new CustomPresentation();
            presentation.AddCue();
            presentation.AddCue();
            _manager.ActivePlaylistItem = new DocumentCue(presentation);
            Assert.Equal(2, telestrator.Slides.Count);

            // Triggering a slide makes it active and puts its source object on the slide layer.
            telestrator.TriggerSlideCommand.Invoke(telestrator.Slides[1]);
            Assert.Same(telestrator.Slides[1], telestrator.ActiveSlide);
            Assert.Same(telestrator.Slides[1].Source, _core.GetLayerContent(ProLayerIndex.Slide));
        }

        [Fact]
        public void AShapeIsFilledFromAnOutputScreenAndUndone()
        {
            // The shape gets its own undo stack, so the link's change has a stack to commit to and
            // to undo from.
            var shape = new ClosedBezierPath { UndoStack = new Pro.Common.Components.Reversibility.UndoStack() };
            var link = new OutputScreenLinkVM(new ObservableCollection<ICanvasElement> { shape });
            var screen = Configuration.AudienceArrangementScreens[0];
            // The link view model offers the configuration's audience arrangements as screens.
            Assert.Contains(screen, link.Screens);

            link.SelectScreeenCommand.Invoke(screen);
            Assert.Same(screen, link.SelectedScreen);
            // Selecting a screen records it in the shape's fill link; one undo removes the linked
            // object.
            Assert.Same(screen, ((OutputScreenLinkedObject)shape.FillLink.LinkedObject).Screen);
            shape.UndoStack.Undo();
            Assert.Null(shape.FillLink.LinkedObject);
        }
    }
}
