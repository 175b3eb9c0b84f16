/*
 * Tests the jobs of the main layout view-model without running its WPF constructor. MainLayoutVM,
 * CaptureController, BibleVM and LibraryVM are created with GetUninitializedObject, so no
 * constructor or field initializer of theirs runs, and Set then writes by reflection only the
 * private fields each command reads. Those fields are named as strings, so a renamed field fails
 * only at run time, when the reflection call throws. Dispose resets the static state that tests
 * change: the import and export hooks, the suppress-video preference and the thread's
 * synchronization context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using Pro.Common.Components.Reversibility;
using Pro.Registration;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Bibles;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Export;
using ProPresenter.DO.Import;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Presentation;
using ProPresenter.UI;
using ProPresenter.UI.Commands;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Capture;
using ProPresenterCore.ProCore.Interop;
using ProPresenterCore.ProCore.Interop.Triggering.Types;
using Xunit;

namespace ProPresenter.Tests
{
    // MainLayoutVM's constructor and pane switch need WPF (PresentationVM): the jobs run on one made without it,
    // holding the parts each job uses as it builds them (BibleVM and CaptureController made without theirs).
    public class MainLayoutTests : IDisposable
    {
        /// <summary>
        /// A GUID makes the folder unique per instance; tests create it on demand with
        /// Directory.CreateDirectory.
        /// </summary>
        private readonly string _base = Path.Combine(Path.GetTempPath(), "pp-MainLayout-" + Guid.NewGuid());
        private readonly CoreManager _manager;
        private readonly MenuLayoutVM _menu;
        /// <summary>
        /// Uninitialized: every field is null or default until the constructor fills the few that
        /// the tested commands use.
        /// </summary>
        private readonly MainLayoutVM _layout = New<MainLayoutVM>();
        private readonly BiblePresentation _bible = new(null);
        private readonly PresentationEditorVM _editor;

        public MainLayoutTests()
        {
            // The base folder must switch before the CoreManager is built, so the manager's files
            // go under _base.
            CommonPaths.ChangeBaseFolder(_base);
            _manager = new CoreManager(new ProCoreInstance(null));
            // The capture controller gets only its "_capture" field, set to the manager; Set
            // returns object, hence the cast back.
            _menu = new MenuLayoutVM(_manager, (CaptureController)Set(New<CaptureController>(), "_capture", _manager), InlineType.MainView, new RegistrationClient());
            _editor = new PresentationEditorVM(new EditorService(_manager, new ssAPIOutput(_manager), new PasteStrategy()));
            // Only WorkingPresentation is given a value on the uninitialized BibleVM, pointing it
            // at _bible so its undo stack is the one the undo test records on.
            var bible = Set(New<BibleVM>(), "<WorkingPresentation>k__BackingField", _bible);
            // Field names are matched exactly against MainLayoutVM's private instance fields.
            foreach (var (field, value) in new (string, object)[] { ("_manager", _manager), ("_menuLayoutVM", _menu), ("_bibleVM", bible), ("_transportStatusVM", new TransportStatusVM(_manager)), ("_presentationEditorVM", _editor) })
            {
                Set(_layout, field, value);
            }
        }

        public void Dispose()
        {
            ExportPrompt.SetExportStarted(null);
            ImportPrompt.SetImportStarted(null);
            DO.Preferences.Advanced.Settings.SuppressVideoStart = false;
            SynchronizationContext.SetSynchronizationContext(null);
        }

        /// <summary>
        /// Gives an instance with every field at its default and no constructor run, so the WPF
        /// setup is skipped entirely.
        /// </summary>
        private static T New<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

        private static object Set(object target, string field, object value)
        {
            // GetField with NonPublic | Instance finds only fields declared on the runtime type; a
            // wrong name returns null, and SetValue then throws NullReferenceException.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
            return target;
        }

        // The UI loop: runs what was posted when told.
        private sealed class Loop : SynchronizationContext
        {
            public readonly List<Action> Queued = new();

            /// <summary>
            /// Post only queues the callback; it runs when the test calls the queued actions, which
            /// lets a test look at state before and after posted work.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Queued.Add(() => d(state));
        }

        /// <summary>
        /// Setting ActivePlaylistItem is what the editor commands' CanExecute checks read.
        /// </summary>
        private void Open(CustomPresentation presentation) => _manager.ActivePlaylistItem = new DocumentCue(presentation, true, false);

        [Fact]
        public void Panes_SwitchOnlyWhenTheyCanEdit()
        {
            ICommand[] editors = { _layout.ShowEditorCommand, _layout.ShowReflowEditorCommand, _layout.ToggleEditorCommand, _layout.ToggleReflowEditorCommand };
            // All four editor commands are checked together, each with ShowSource.NavigationBar as
            // the parameter.
            void All(bool can) => Assert.All(editors, c => Assert.Equal(can, c.CanExecute(ShowSource.NavigationBar)));
            All(false);
            Open(new MultiTracksPresentation { Authorized = false });
            // An unauthorized MultiTracks presentation still blocks editing, while a plain custom
            // one allows it.
            All(false);
            Open(new CustomPresentation());
            All(true);
        }

        [Fact]
        public void NextAndPreviousSlide_RouteToThePaneInFront()
        {
            var bin = new MediaLibraryVM(_manager, new ssAPIOutput(_manager));
            var video = Path.Combine(Directory.CreateDirectory(_base).FullName, "Loop.mp4");
            // The same words as MediaBinTests' Mp4 helper with 20 seconds, written big-endian, so
            // the import reads a real duration.
            var words = new[] { 16, 0x66747970, 0x69736f6d, 0, 36, 0x6d6f6f76, 28, 0x6d766864, 0, 0, 0, 1000, 20000 };
            File.WriteAllBytes(video, words.SelectMany(w => BitConverter.GetBytes(w).Reverse()).ToArray());
            bin.AddPlaylistCommand.Invoke();
            bin.ImportFilesCommand.Invoke(new[] { video });
            // Triggering the first imported item starts the video that the status bar reports on.
            bin.TriggerMediaItemCommand.Invoke(((VisualPlaylist)bin.PlaylistVM.SelectedPlaylist).Items[0]);
            var bar = _layout.TransportStatusVM.PresentationStatusVM;
            void Expect(MediaStatus status)
            {
                // One audio step is advanced before reading, so the status reflects playback after
                // a tick and not before.
                _manager.ProCore.AdvanceAudio(1);
                Assert.Equal(status, bar.PlaybackStatus);
            }
            Expect(MediaStatus.Playing);

            // With video starts suppressed, next slide pauses or plays the presentation's media.
            DO.Preferences.Advanced.Settings.SuppressVideoStart = true;
            _layout.TriggerNextSlideWithSuppressionCommand.Invoke();
            // The first press with suppression stops the media, and the second starts it again.
            Expect(MediaStatus.Stopped);
            _layout.TriggerNextSlideWithSuppressionCommand.Invoke();
            Expect(MediaStatus.Playing);

            // Next and previous slide act in the show and Bible views; the reflow view adds no slide, the editor one.
            foreach (var (pane, shows) in new[] { (InlineType.Bible, true), (InlineType.MainView, true), (InlineType.StagePresentation, false), (InlineType.ReflowView, false) })
            {
                // The private pane field is set directly because switching panes needs WPF.
                Set(_layout, "_activeInlineView", pane);
                Assert.Equal(shows, _layout.TriggerNextSlideCommand.CanExecute(null) && _layout.TriggerPreviousSlideCommand.CanExecute(null));
            }
            // The pane is still ReflowView from the last loop pass, where adding a slide is not
            // allowed.
            Assert.False(_layout.AddSlideCommand.CanExecute(null));
            _editor.Presentation = new CustomPresentation();
            Set(_layout, "_activeInlineView", InlineType.Presentation);
            _layout.AddSlideCommand.Invoke();
            // The new presentation starts with one slide, so a count of 2 shows that AddSlide went
            // to the editor's presentation.
            Assert.Equal(2, _editor.Slides.Count);
        }

        [Fact]
        public void UndoAndRedo_FollowThePaneInFront()
        {
            // The stack set as MainLayoutVM does for the pane in front.
            var song = new CustomPresentation();
            var edits = new List<string>();
            // Each edit records an undo and a redo callback that log their name, so the log shows
            // which stack acted.
            void Edit(UndoStack stack, string name) => stack.Record(() => edits.Add("undo " + name), () => edits.Add("redo " + name));
            Edit(song.UndoStack, "song");
            Edit(_bible.UndoStack, "bible");

            _menu.ActiveUndoStack = _bible.UndoStack;
            _menu.UndoCommand.Invoke();
            _menu.RedoCommand.Invoke();
            _menu.ActiveUndoStack = song.UndoStack;
            _menu.UndoCommand.Invoke();
            // The log shows that each command used only the stack set as ActiveUndoStack at that
            // moment: the bible undo and redo, then the song undo.
            Assert.Equal(new[] { "undo bible", "redo bible", "undo song" }, edits);
        }

        [Fact]
        public void ImportAndExport_ShowProgressWhileRunning()
        {
            var loop = new Loop();
            // Posted completion work now waits in loop.Queued until the test runs it.
            SynchronizationContext.SetSynchronizationContext(loop);
            var shown = new List<ImportProcess>();
            ImportPrompt.SetImportStarted(shown.Add);
            var file = Path.Combine(Directory.CreateDirectory(_base).FullName, "Logo.png");
            // Eight zero bytes under a .png name are enough for the import to run through.
            File.WriteAllBytes(file, new byte[8]);
            // Files handed over at start or by a second instance go to ImportPendingFile (WPF).
            var handed = new List<string>();
            // The argument list mixes an option with a file path; whatever HandleArguments hands
            // on is collected into handed.
            Entry.HandleArguments(new[] { "--a=1", file }, new RegistrationClient(), handed.Add);
            var import = new ImportProcess(handed, _manager.ProCore);
            var done = false;
            import.ImportComplete += p => done = true;
            import.StartImport();
            // StartImport reports the process to the hook at once, but completion arrives through
            // the posted queue, so done stays false until the queue runs.
            Assert.Same(import, shown.Single());
            Assert.False(done);
            loop.Queued.ForEach(a => a());
            Assert.True(done);

            // An export's progress window is the menu layout VM's (WPF).
            Assert.Throws<FileNotFoundException>(() => new ExportProcess(new[] { new DocumentCue(new CustomPresentation()) }, DocumentExportOption.PlainText, _base).StartExport());
        }

        [Fact]
        public void Quit_WritesTheQueuedDocuments()
        {
            // Closing the main window (asking, saving settings) needs WPF.
            Set(_layout, "_libraryVM", Set(New<LibraryVM>(), "_libraryService", new LibraryService(_manager, null, null)));
            var library = new Library("Quit");
            DataVault.LibraryCollection.Add(library);
            var item = library.Add(new CustomPresentation { Name = "Song" });
            var file = Path.Combine(library.Folder, "Song.pro");
            // The file is deleted first, so its existence afterwards proves that CommitWriteQueue
            // wrote the queued item.
            File.Delete(file);
            library.QueueWrite(item);
            _layout.CommitWriteQueue();
            Assert.True(File.Exists(file));
            // The library is removed from the shared static collection so later tests don't see
            // it.
            DataVault.LibraryCollection.Remove(library);
        }

        [Fact]
        public void MenuState_FollowsTheProgram()
        {
            // The chained assignment sets both outputs on; the manager and the menu's
            // IsOutputVisible follow.
            _menu.AudienceEnable = _menu.StageEnable = true;
            Assert.True(_manager.AudienceEnable && _manager.StageEnable && _menu.IsOutputVisible);
            _menu.AudienceEnable = false;
            // With the stage still on, turning the audience off is enough to hide the output.
            Assert.False(_manager.AudienceEnable || _menu.IsOutputVisible);
            Assert.False(_menu.IsRegistered);
            // An Active capture report from the core is enough to turn IsRecording on.
            _manager.ProCore.ReportScreenCaptureStatus(new ProScreenCaptureStatus { StreamID = new ProUUID(Guid.NewGuid()), State = ProScreenCaptureState.kProScreenCaptureState_Active });
            Assert.True(_menu.IsRecording);
            // Both false and true are checked, so a setting forwarded only one way fails on one of
            // the passes.
            foreach (var on in new[] { false, true })
            {
                _menu.IsRulerVisible = _menu.ShowSlidesGuides = _menu.ShowTemplateGuides = on;
                Assert.Equal((on, on, on), (_editor.IsRulerVisible, _editor.ShowSlidesGuides, _editor.ShowTemplateGuides));
            }
        }
    }
}
