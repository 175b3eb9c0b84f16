using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Pro.Common.Mathematics;
using Pro.Common.Time;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.General;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Media;
using ProPresenter.DO.PCO;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Themes;
using Stubs.Services.PlanningCenter;
using ProPresenter.UI;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>
    /// LibraryVM can't be built here (its constructor makes a Lazy of the WPF LibrarySelectionDialog; selecting makes
    /// WPF collection views), so the jobs go through what its commands call, beneath it.
    /// </summary>
    public class LibraryTests : IDisposable
    {
        private readonly string _base = Path.Combine(Path.GetTempPath(), "pp-library-" + Guid.NewGuid());
        private readonly CoreManager _manager = new CoreManager(new ProCoreInstance(null));

        public LibraryTests()
        {
            CommonPaths.ChangeBaseFolder(_base);
        }

        public void Dispose()
        {
            MessageDialogService.Presenter = null;
            DialogHelper.PathPresenter = null;
        }

        /// <summary>
        /// Until a test names its own, the documents' base folder is a temporary one: the libraries and playlists
        /// (read and saved from the first use of either) never land beside the test binaries.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseTemporaryBaseFolder()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "pp-tests-" + Guid.NewGuid()));
        }

        private static LibraryCollection Libraries => DataVault.LibraryCollection;

        private static LibraryPlaylistCollection Playlists => DataVault.LibraryPlaylistCollection;

        private static DocumentCue NewPresentation(Library library, string name)
        {
            var presentation = new CustomPresentation(null) { Name = name };
            presentation.AddCue(null, null);
            return library.Add(presentation);
        }

        private static void Reload() => CommonPaths.ChangeBaseFolder(CommonPaths.Base);

        [Fact]
        public void LibrariesAreFoldersThatCanBeAddedAndDeletedAndTheSelectionPersists()
        {
            Assert.Equal(new[] { "Default" }, Libraries.Select(l => l.Name));
            var songs = Libraries.Add("Songs");
            Assert.True(Directory.Exists(Path.Combine(CommonPaths.Libraries, "Songs")));
            Assert.Equal("Songs 2", Libraries.Add("Songs").Name);
            Libraries.Remove(songs);
            Assert.False(Directory.Exists(Path.Combine(CommonPaths.Libraries, "Songs")));
            Reload();
            Assert.Equal(new[] { "Songs 2" }, Libraries.Select(l => l.Name));
            Libraries.Remove(Libraries[0]);
            Assert.Equal("Songs 2", Libraries.Single().Name);

            DO.Preferences.App.Settings.SelectedLibraryName = "Songs 2";
            DO.Preferences.App.Settings.UpdateSettingsFile();
            Assert.Equal("Songs 2", DO.Preferences.App.Load().SelectedLibraryName);
        }

        [Fact]
        public void NewPresentationIsWrittenIntoItsLibraryUnderAFreeNameAndLoadsBack()
        {
            var submitted = 0;
            var vm = new NewPresentationVM(() => ++submitted > 0, DispatchProxy.Create<ILibraryVM, NullProxy>());
            var closed = false;
            vm.CloseDialog += () => closed = true;
            Assert.False(vm.SubmitCommand.CanExecute(null));
            vm.Name = "Welcome";
            vm.SubmitCommand.Execute(null);
            Assert.Equal(1, submitted);
            Assert.True(closed);
            Assert.Null(vm.Name);
            var folder = Playlists.AddNewGroupPlaylist(null, 0);
            vm.SelectPlaylistCommand.Execute(folder);
            Assert.Null(vm.SelectedPlaylist);
            var playlist = Playlists.AddNewPlaylist("Sunday", folder, 0);
            vm.SelectPlaylistCommand.Execute(playlist);
            Assert.Same(playlist, vm.SelectedPlaylist);

            var library = vm.SelectedLibrary;
            Assert.True(LibraryHelper.ValidateName((string)library.Location, "Welcome", ".pro", null));
            NewPresentation(library, "Welcome");
            string clash = null;
            Assert.True(LibraryHelper.ValidateName((string)library.Location, "Welcome", ".pro", p => clash = p));
            Assert.Equal(library.PathOf("Welcome"), clash);
            var second = NewPresentation(library, "Welcome");
            Assert.Equal("Welcome 2", second.Name);
            Assert.True(File.Exists(library.PathOf("Welcome 2")));

            Reload();
            var loaded = Libraries.First().Single(d => d.Name == "Welcome 2");
            Assert.Equal(second.ID, loaded.ID);
            Assert.Single(loaded.DocumentAction.Presentation.ArrangementGroups.SelectMany(g => g.Cues));
        }

        [Fact]
        public void PlaylistsFoldersHeadersPlaceholdersAndHiddenItemsSurviveAReload()
        {
            var folder = Playlists.AddNewGroupPlaylist(null, 0);
            var playlist = Playlists.AddNewPlaylist("Sunday", folder, 0);
            var song = NewPresentation(Libraries.First(), "Song");
            playlist.AddPresentationItem((DocumentCue)song.Clone());
            playlist.AddHeaderPlaylistItem("Worship", -1);
            playlist.AddPlaceholderPlaylistItem("Sermon", 1);
            playlist.Items[0].IsHidden = true;
            ((HeaderCue)playlist.Items[1]).HeaderAction.Color = new Pro.Common.Utility.ColorValue(255, 200, 0, 0);
            Assert.Equal(new[] { "Worship", "Sermon" }, playlist.FilteredItems.Select(c => c.Name));
            Playlists.Duplicate(new[] { playlist });

            Reload();
            var loadedFolder = Assert.IsType<GeneralGroupPlaylist>(Playlists.Single());
            Assert.Equal(new[] { "Sunday", "Sunday Copy" }, loadedFolder.Select(p => p.Name));
            var loaded = (GeneralPlaylist)loadedFolder.First();
            Assert.Equal(new[] { CueType.Document, CueType.Header, CueType.Placeholder }, loaded.Select(c => c.Type));
            Assert.True(loaded.First().IsHidden);
            Assert.Equal(200, ((HeaderCue)loaded.Items[1]).HeaderAction.Color.R);
            Assert.Same(Libraries.First().Single().DocumentAction.Presentation, ((DocumentCue)loaded.First()).DocumentAction.Presentation);

            Playlists.RemovePlaylist(loaded);
            Reload();
            Assert.Equal(new[] { "Sunday Copy" }, ((GeneralGroupPlaylist)Playlists.Single()).Select(p => p.Name));
        }

        [Fact]
        public void ItemCountsAndTotalMediaLength()
        {
            var playlist = Playlists.AddNewPlaylist("Walk-in", null, 0);
            playlist.InsertMediaItem(Path.Combine(_base, "a.mp4"), -1).MediaAction.MediaDuration = TimeSpan.FromSeconds(90);
            playlist.InsertMediaItem(Path.Combine(_base, "b.mp3"), -1).MediaAction.MediaDuration = TimeSpan.FromSeconds(45);
            var length = TimeSlice.FromMinutes(playlist.OfType<IMediaCue>().Sum(m => m.MediaAction.MediaDuration.TotalMinutes));
            Assert.Equal("00:02:15", TimeHelper.GetFormattedTotalLength(length));
            Assert.Equal(MediaType.Audio, ((MediaCue)playlist.Items[1]).MediaAction.Media.MediaType);
        }

        [Fact]
        public void DeletingFromAPlaylistKeepsTheFileDeletingFromALibraryRemovesIt()
        {
            var library = Libraries.First();
            var song = NewPresentation(library, "Song");
            var playlist = Playlists.AddNewPlaylist("Sunday", null, 0);
            playlist.AddPresentationItem((DocumentCue)song.Clone());
            playlist.RemoveItems(playlist.ToList());
            Assert.Empty(playlist);
            Assert.True(File.Exists(library.PathOf("Song")));
            library.Remove(new[] { song });
            Assert.False(File.Exists(library.PathOf("Song")));
        }

        [Fact]
        public void CopyPasteAndMoveOrCopyToAnotherLibraryAskingOnAClash()
        {
            var library = Libraries.First();
            var song = NewPresentation(library, "Song");
            ClipboardManagerHelper.CopyFromCollection(new ProPresenterCue[] { song });
            ClipboardManagerHelper.PasteIntoCollection(library, 0);
            Assert.True(File.Exists(library.PathOf("Song 2")));
            var playlist = Playlists.AddNewPlaylist("Sunday", null, 0);
            ClipboardManagerHelper.PasteIntoCollection(playlist, -1);
            var pasted = playlist.Single();
            Assert.NotSame(song, pasted);
            // LibraryVM pastes at the index after the selection: at 0 with none.
            ClipboardManagerHelper.PasteIntoCollection(playlist, 0);
            Assert.Same(pasted, playlist.Items[1]);
            // A pasted media item has an action of its own, whose name it follows.
            var clip = playlist.InsertMediaItem(Path.Combine(_base, "a.mp4"), -1);
            ClipboardManagerHelper.CopyFromCollection(new ProPresenterCue[] { clip });
            var clipCopy = (MediaCue)ClipboardManagerHelper.PasteIntoCollection(playlist, -1).Single();
            clipCopy.MediaAction.Name = "Intro";
            Assert.Equal("Intro", clipCopy.Name);
            Assert.NotEqual("Intro", clip.MediaAction.Name);

            var other = Libraries.Add("Other");
            NewPresentation(other, "Song");
            MessageDialogService.Presenter = r => ImportHelper.ConflictButtons.Skip;
            ImportHelper.ResolveConflict("Song", (string)other.Location, out var all, out var skip, out var overwrite, out var abort, FileExistsResult.ReplaceOrSkip);
            Assert.True(skip && !all && !overwrite && !abort);

            // Copy to Library: a skipped clash leaves the next item, which has none, to be copied.
            var fresh = NewPresentation(library, "Fresh");
            var vm = VM();
            vm.SelectedCues.Add(song);
            vm.SelectedCues.Add(fresh);
            vm.AddToLibraryCommand.Execute(other);
            Assert.Single(other, d => d.Name == "Fresh");

            bool replace = true, copying = false;
            Libraries.MoveTo(library, other, new[] { song }, ref replace, ref copying);
            Assert.False(File.Exists(library.PathOf("Song")));
            Assert.Single(other, d => d.Name == "Song");
        }

        [Fact]
        public void DroppedFilesAreImportedIntoTheLibraryAndPlaylist()
        {
            var source = Libraries.Add("Source");
            NewPresentation(source, "Hymn");
            var file = Path.Combine(_base, "Hymn.pro");
            File.Copy(source.PathOf("Hymn"), file);
            var media = Path.Combine(_base, "clip.mp4");
            File.WriteAllText(media, "");
            var target = Libraries.First();
            var playlist = Playlists.AddNewPlaylist("Sunday", null, 0);
            var requests = new[] { new FileImportRequest(file), new FileImportRequest(media) };
            requests[1].CompleteCallback = (o, n) => playlist.InsertMediaItem(n, 0);
            ImportProcess done = null;
            ImportPrompt.SetImportCompleted(p => done = p);
            new ImportProcess(requests, _manager.ProCore) { SelectedLibrary = target }.StartImport();
            ImportPrompt.SetImportCompleted(null);
            Assert.Equal(new[] { "Hymn", "clip" }, done.CompletedRequests.Select(r => r.FinalName));
            Assert.Single(target, d => d.Name == "Hymn");
            Assert.True(File.Exists(target.PathOf("Hymn")));
            Assert.Equal("clip", playlist.Single().Name);

            // Dropped on a library (the playlist active), then with none named: one item each, linked to the library's copy.
            var drop = new ProPresenter.UI.LibraryView.DropFilesCommandParameters { Filenames = new[] { file }, TargetPlaylist = playlist, TargetLibrary = target };
            VM().DropFilesCommand.Execute(drop);
            drop.TargetLibrary = null;
            VM().DropFilesCommand.Execute(drop);
            Assert.Equal(new[] { "Hymn 2", "Hymn 3" }, playlist.Skip(1).Select(c => ((DocumentCue)c).DocumentAction.Presentation.Name));
            Assert.All(playlist.Skip(1), c => Assert.Contains(((DocumentCue)c).DocumentAction.Presentation, target.Select(d => d.DocumentAction.Presentation)));

            // A text file: one item, where it was dropped, linked to the presentation made of it.
            var text = Path.Combine(_base, "Psalm.txt");
            File.WriteAllText(text, "The Lord is my shepherd");
            VM().DropFilesCommand.Execute(new ProPresenter.UI.LibraryView.DropFilesCommandParameters { Filenames = new[] { text }, TargetPlaylist = playlist, TargetLibrary = target, DropIndex = 1 });
            Assert.Equal(4, playlist.Count());
            Assert.Same(target.Single(d => d.Name == "Psalm").DocumentAction.Presentation, ((DocumentCue)playlist.ElementAt(1)).DocumentAction.Presentation);

            // Several files: in their order, at the end with no item under the drop, else from the item's index.
            var images = new[] { "a", "b", "c" }.Select(n => Path.Combine(_base, n + ".png")).ToArray();
            Array.ForEach(images, f => File.WriteAllText(f, ""));
            VM().DropFilesCommand.Execute(new ProPresenter.UI.LibraryView.DropFilesCommandParameters { Filenames = images, TargetPlaylist = playlist, DropIndex = -1 });
            Assert.Equal(new[] { "a", "b", "c" }, playlist.Skip(4).Select(c => c.Name));
            VM().DropFilesCommand.Execute(new ProPresenter.UI.LibraryView.DropFilesCommandParameters { Filenames = images, TargetPlaylist = playlist, DropIndex = 1 });
            Assert.Equal(new[] { "clip", "a", "b", "c", "Psalm" }, playlist.Take(5).Select(c => c.Name));
        }

        /// <summary>LibraryVM without its WPF constructor: what its item commands use.</summary>
        private LibraryVM VM()
        {
            var vm = (LibraryVM)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(LibraryVM));
            typeof(LibraryVM).GetField("_manager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, _manager);
            typeof(LibraryVM).GetField("_libraryService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, new LibraryService(_manager, null, null));
            typeof(LibraryVM).GetField("<SelectedCues>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, new System.Collections.ObjectModel.ObservableCollection<ProPresenterCue>());
            return vm;
        }

        [Fact]
        public void PerPresentationTemplateArrangementDestinationAndSize()
        {
            var song = NewPresentation(Libraries.First(), "Song");
            var presentation = (CustomPresentation)song.DocumentAction.Presentation;
            var template = new TemplateSlide { Name = "Lyrics" };
            TemplateHelper.AssignTemplateToSelectedPresentation(template, new[] { presentation });
            Assert.Same(template, presentation.Template);
            presentation.ChangeSize(new Vector2<double>(1280, 720));
            song.DocumentAction.Destination = OutputDestination.Announcements;
            Assert.Same(presentation.DefaultArrangement, song.DocumentAction.ActiveArrangement);
            var playlist = Playlists.AddNewPlaylist("Sunday", null, 0);
            playlist.AddPresentationItem(song);
            ((DocumentCue)playlist.Single()).DocumentAction.Destination = OutputDestination.Primary;

            Reload();
            var item = Libraries.First().Single();
            Assert.Equal(1280, item.DocumentAction.Presentation.Size.X);
            // The library item's destination is in its .pro, the playlist item's own in the playlist.
            Assert.Equal(OutputDestination.Announcements, item.DocumentAction.Destination);
            Assert.Equal(OutputDestination.Primary, ((DocumentCue)Playlists.AllPlaylists.OfType<GeneralPlaylist>().Single().Single()).DocumentAction.Destination);
            // Its slides go out on the announcement layer.
            var slide = item.DocumentAction.ActiveArrangement.ArrangedCues[0];
            _manager.ActiveSlideParent = item;
            new TriggerService(_manager).TriggerSlide(slide, new SlideTriggerOptions(false, false, item.DocumentAction.Presentation), 0);
            Assert.Same(slide, _manager.ActiveSlides[OutputDestination.Announcements]);
            Assert.Null(_manager.ActiveSlides[OutputDestination.Primary]);
        }

        [Fact]
        public void FindTheTriggeredPresentationInItsLibrary()
        {
            var other = Libraries.Add("Other");
            var song = NewPresentation(other, "Song");
            var slide = song.DocumentAction.ActiveArrangement.ArrangedCues.First();
            new TriggerService(_manager).TriggerSlide(slide);
            var presentation = _manager.ActiveSlides[OutputDestination.Primary].Source.ParentPresentation;
            Assert.Same(song, Libraries.FindDocument(presentation.SourceFile, out var library));
            Assert.Same(other, library);
            Assert.Null(_manager.ActiveSlides[OutputDestination.Announcements]);
        }

        [Fact]
        public void MediaItemOfAPlaylistPlaysThroughTheTriggerService()
        {
            var playlist = Playlists.AddNewPlaylist("Walk-in", null, 0);
            var cue = playlist.InsertMediaItem(Path.Combine(_base, "loop.mov"), 0);
            ITriggering service = new TriggerService(_manager, TriggerSource.UI);
            service.TriggerBackground(cue, playlist, CueLocation.Library);
            Assert.Same(cue, _manager.ActiveBackground);
            Assert.Same(playlist, _manager.ActiveMediaPlaylist);
            Assert.Same(cue.MediaAction.Media, _manager.ProCore.GetLayerContent(ProLayerIndex.ProLayerGraphics1));
        }

        [Fact]
        public void ExportWritesTheFilesAndAPlaylistFileImportsBack()
        {
            var song = NewPresentation(Libraries.First(), "Song");
            var playlist = Playlists.AddNewPlaylist("Sunday", null, 0);
            playlist.AddPresentationItem((DocumentCue)song.Clone());
            var export = Path.Combine(_base, "Export");
            Directory.CreateDirectory(export);
            MessageDialogService.Presenter = r => DefaultButtons.No;
            DialogHelper.PathPresenter = (filter, name) => filter == null ? export : Path.Combine(export, name);
            var service = new LibraryService(_manager).Export;
            service.Presentations(new IDocumentCue[] { song });
            service.ToBundle(new IDocumentCue[] { song });
            service.ToText(new IDocumentCue[] { song });
            service.Playlists(new IPlaylist<ProPresenterCue>[] { playlist });
            Assert.True(File.Exists(Path.Combine(export, "Song.pro")));
            Assert.StartsWith("Song", File.ReadAllText(Path.Combine(export, "Song.txt")));
            Assert.Single(ZipFile.OpenRead(Path.Combine(export, "Song.proBundle")).Entries);

            var target = Libraries.Add("Imported");
            var request = new FileImportRequest(Path.Combine(export, "Sunday.proPlaylist"), new PlaylistImportData(PlaylistLocation.Library, false, null, -1));
            new ImportProcess(new[] { request }, _manager.ProCore) { SelectedLibrary = target }.StartImport();
            var imported = (GeneralPlaylist)Playlists.Last();
            Assert.Equal("Sunday", imported.Name);
            Assert.Same(target.Single().DocumentAction.Presentation, ((DocumentCue)imported.Single()).DocumentAction.Presentation);
        }

        [Fact]
        public void PCOPlaylistRefreshesConvertsUploadsAndUnlinks()
        {
            var song = NewPresentation(Libraries.First(), "Amazing Grace");
            var server = new PlanningCenterService(() => DO.Preferences.Services.Settings.PlanningCenterFolderPath);
            var plan = new PCOPlan { ID = "p1", Title = "Sunday" };
            plan.Items.Add(new PCOPlanItem { ID = "i1", Title = "Welcome", Kind = PCOPlanItemKind.Header });
            plan.Items.Add(new PCOPlanItem { ID = "i2", Title = "Amazing Grace", Kind = PCOPlanItemKind.Song });
            server.SavePlan(plan);
            File.WriteAllText(Path.Combine(DO.Preferences.Services.Settings.PlanningCenterFolderPath, "Accounts.json"), "{\"me@church.org\":\"secret\"}");
            _manager.PCOConsumer.Authorize("me@church.org", "secret");
            var playlist = Playlists.AddNewPCOPlaylist(new PCOPlan { ID = "p1" }, null, 0);
            var service = new LibraryService(_manager);
            _manager.PCOConsumer.RefreshPCOPlan(playlist.PCOPlan, p =>
            {
                playlist.Refresh(p);
                service.MatchSongsInteractor.Execute(p, playlist);
            });
            Assert.Equal(new[] { "Welcome", "Amazing Grace" }, playlist.Select(c => c.Name));
            var item = (PCOCueBase)playlist.Items[1];
            Assert.Same(song.DocumentAction.Presentation, item.DocumentAction.Presentation);

            Assert.True(item.NeedsUpload);
            PCOPlaylistHelper.UploadToPCO(_manager.PCOConsumer, item);
            Assert.False(item.NeedsUpload);
            Assert.Equal("Amazing Grace.pro", server.GetPlan("p1").Items[1].Attachment);

            var converted = Playlists.ConvertToStandardPlaylist(new[] { playlist }).Single();
            Assert.Same(converted, Playlists.Single());
            Assert.Equal(new[] { CueType.Header, CueType.Document }, converted.Select(c => c.Type));
            item.UnlinkItem();
            Assert.False(item.IsLinked);
        }

        [Fact]
        public void LibraryServiceFollowsTheActivePlaylistAndItsCalendarTriggersMedia()
        {
            var service = new LibraryService(_manager);
            var playlist = Playlists.AddNewPlaylist("Sunday", null, 0);
            var changed = false;
            service.PropertyChanged += (s, e) => changed |= e.PropertyName == nameof(LibraryService.ActivePlaylist);
            _manager.ActiveLibraryPlaylist = playlist;
            Assert.Same(playlist, service.ActivePlaylist);
            Assert.True(changed);
            var cue = playlist.InsertMediaItem(Path.Combine(_base, "song.mp3"), 0);
            service.Calendar.TriggerMedia(cue.MediaAction, playlist);
            Assert.Same(cue.MediaAction, _manager.ActiveAudio.MediaAction);
            Assert.Equal(cue.MediaAction.Media.Path, _manager.ProCore.GetLayerContent(ProLayerIndex.MediaAudio));
        }

        public class NullProxy : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) => null;
        }
    }
}
