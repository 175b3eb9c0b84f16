/*
 * Tests the quick-search clients, previews, import helpers and page choice against a CoreManager
 * whose common paths and service folders point into a per-instance temporary folder. Page and
 * service constructors need WPF, so the tests build those types with Made, which creates an
 * uninitialised object and sets named private fields by reflection. Page then runs the
 * SearchPageVMBase constructor on that object and fills in whichever command fields the page
 * declares. Account and song JSON files written into the service folders are the data the
 * consumers authorize and search against. Dispose signs the MultiTracks consumer out after each
 * test.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Pro.Common.Components;
using Pro.Common.ServiceManager;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Chords;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.MultiTracks;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.SongSelect;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Stubs.Services;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>
    /// The search pages make WPF collection views and timers in their constructors, and the search services need
    /// LibraryVM (PresentationFramework), so the jobs go through the clients, previews, helpers and settings beneath them.
    /// </summary>
    public class QuickSearchTests : IDisposable
    {
        /// <summary>
        /// An instance field, and xUnit makes a new instance per test, so each test gets its own
        /// base folder.
        /// </summary>
        private readonly string _base = Path.Combine(Path.GetTempPath(), "pp-quicksearch-" + Guid.NewGuid());
        private readonly CoreManager _manager = new CoreManager(new ProCoreInstance(null));

        public QuickSearchTests()
        {
            CommonPaths.ChangeBaseFolder(_base);
            DO.Preferences.Services.Settings.SongSelectFolder = Path.Combine(_base, "SongSelect");
            DO.Preferences.Services.Settings.MultiTracksFolder = Path.Combine(_base, "MultiTracks");
            // The folders are created so that tests can write account, song and presentation files
            // straight into them.
            Directory.CreateDirectory(DO.Preferences.Services.Settings.SongSelectFolder);
            Directory.CreateDirectory(DO.Preferences.Services.Settings.MultiTracksFolder);
        }

        /// <summary>
        /// xUnit calls Dispose after each test, so a sign-in does not carry over through this
        /// manager.
        /// </summary>
        public void Dispose() => _manager.MultiTracksConsumer.Deauthorize();

        private static string TextOf(PresentationBase presentation) => SongSelectConsumer.LyricsOf(presentation);

        /// <summary>
        /// Builds a one-slide song in a group named "Verse 1" whose only element holds the given
        /// text, which is what the lyric searches and imports read.
        /// </summary>
        private static CustomPresentation Song(string name, string text)
        {
            var song = new CustomPresentation { Name = name };
            var slide = new CustomSlide();
            slide.Elements.Add(new TextElement { Text = new ElementText(text) });
            song.ArrangementGroups.Add(new CueGroup { Name = "Verse 1", Cues = { new SlideCue { SlideAction = { Slide = slide } } } });
            return song;
        }

        [Fact]
        public void LibrarySearchListsAllOrFindsByNameAndSlideTextAndAddsToThePlaylist()
        {
            // The indexing service is registered before the library is filled, because searching
            // goes through it.
            ServiceManager.RegisterInstance<DO.Media.IIndexingService>(new DO.Media.IndexingService());
            // The "N" format gives 32 hex digits with no hyphens, making the library name unique
            // per run.
            var library = DataVault.LibraryCollection.Add("Search " + Guid.NewGuid().ToString("N"));
            var song = library.Add(Song("Blessed Assurance", "Perfect submission all is at rest"));
            var other = library.Add(Song("Other", "Nothing here"));
            var playlist = new DO.Playlists.GeneralPlaylist();
            // Only the library service and active playlist are set; the playlist receives the
            // added item below.
            var libraryVM = Made<LibraryVM>(("_libraryService", new LibraryService(_manager)), ("_activePlaylist", playlist));
            var service = Made<LibrarySearchService>(("_manager", _manager), ("_libraryVM", libraryVM), ("_items", new ObservableCollection<DocumentCue>()));
            // An empty query lists every song.
            service.Search("", null);
            Assert.Contains(song, service.Items);
            Assert.Contains(other, service.Items);
            // "assurance" matches the name regardless of case, and "submission perfect" matches
            // slide words in either order.
            foreach (var text in new[] { "assurance", "submission perfect" })
            {
                service.Search(text, null);
                Assert.Contains(song, service.Items);
                Assert.DoesNotContain(other, service.Items);
            }
            var page = Page<LibrarySearchPageVM>(("_service", service));
            page.SelectedItems.Add(song);
            page.AddToPlaylistCommand.Execute(null);
            Assert.Equal("Blessed Assurance", Assert.Single(playlist.Items).Name);
        }

        [Fact]
        public void SongSelectSignsInSearchesPreviewsAndImportsTheLyrics()
        {
            // The file name carries the song number that the search result reports below.
            PresentationFile.Write(Song("Amazing Grace", "Amazing grace how sweet the sound"), Path.Combine(DO.Preferences.Services.Settings.SongSelectFolder, "22025.pro"));
            File.WriteAllText(Path.Combine(DO.Preferences.Services.Settings.SongSelectFolder, "Accounts.json"), "{\"me@church.org\":\"secret\"}");
            var consumer = _manager.SongSelectConsumer;
            SongSelectSearchResults found = null;

            // The asserts that follow depend on the callback having run by the time Search
            // returns.
            consumer.Search("grace", 0, 100, r => found = r);
            Assert.False(consumer.IsAuthorized);
            Assert.Empty(found.Items);

            // A wrong password is refused and the right one accepted.
            Assert.False(consumer.Authorize("me@church.org", "wrong"));
            Assert.True(consumer.Authorize("me@church.org", "secret"));
            consumer.Search("sweet the", 0, 100, r => found = r);
            var result = found.Items.Single();
            Assert.Equal(22025, result.SongNumber);

            // The handlers are null; the command only has to exist for the preview to be built.
            var open = new SearchCommandVM("Import", null, null);
            var preview = new SongSelectPreviewVM(open) { Preview = consumer.GetLyricsPreview(result) };
            Assert.Equal("Amazing Grace", preview.Title);
            Assert.Equal("Amazing grace how sweet the sound", preview.Content);

            string imported = null;
            // The import callback receives the written file's path, which is read back to check
            // the lyrics.
            SongSelectHelper.Import(consumer, result, (file, process) => imported = file);
            Assert.Equal("Amazing grace how sweet the sound", TextOf(PresentationFile.Read(imported)));
            imported = null;
            // A result with only a SongID and a title containing '/' still imports the same
            // lyrics.
            SongSelectHelper.Import(consumer, new SongSelectSearchResult { SongID = "22025", Title = "Grace/Mercy" }, (file, process) => imported = file);
            Assert.Equal("Amazing grace how sweet the sound", TextOf(PresentationFile.Read(imported)));

            consumer.Deauthorize();
            // After signing out, search returns nothing again.
            consumer.Search("grace", 0, 100, r => found = r);
            Assert.Empty(found.Items);
        }

        [Fact]
        public void LoadedLibrariesAreIndexedAndSearchedThroughTheIndexElseRead()
        {
            var index = new DO.Media.IndexingService();
            ServiceManager.RegisterInstance<DO.Media.IIndexingService>(index);
            var folder = Path.Combine(CommonPaths.Libraries, "Indexed");
            // The file is written beneath the Libraries folder, and the new collection below loads
            // and indexes it.
            PresentationFile.Write(Song("Blessed Assurance", "Perfect submission"), Path.Combine(folder, "Blessed Assurance.pro"));
            var libraries = new LibraryCollection();
            var song = libraries.Single(l => l.Name == "Indexed").Single();
            // Indexing runs in the background; SpinUntil polls for up to 5000 ms.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => index.IsIndexed(song.DocumentAction.Presentation.SourceFile.Path), 5000));
            // Found through the index: a stand-in holding other text for the indexed file is not read.
            var unread = new DocumentCue(Song("Blessed Assurance", "Other words"));
            // It shares the indexed file's source path, so search answers from the index rather
            // than from this cue's own text.
            unread.DocumentAction.Presentation.SourceFile = song.DocumentAction.Presentation.SourceFile;
            // Word prefixes in any order match through the indexed text.
            Assert.Same(unread, libraries.Search("submiss assur", new[] { unread }).Single());
            Assert.Empty(libraries.Search("other", new[] { unread }));
            // A presentation added after loading is not yet indexed, so search reads its slide
            // text.
            var added = libraries[0].Add(Song("New", "Not yet indexed"));
            Assert.Equal(added, libraries.Search("yet", libraries.SelectMany(l => l)).Single());
            // Changed and read again: the words it no longer holds find it no more.
            var path = song.DocumentAction.Presentation.SourceFile.Path;
            PresentationFile.Write(Song("Blessed Assurance", "Other words"), path);
            // The write time is moved a minute ahead so the file reads as changed since it was
            // indexed, and the new collection indexes it again.
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(1));
            new LibraryCollection();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => index.IsIndexed(path), 5000));
            // The re-indexed text no longer holds "submiss", so the cue is not found.
            Assert.Empty(libraries.Search("submiss", new[] { unread }));
        }

        [Fact]
        public void AMultiTracksSongLinksToAnItem()
        {
            // The services' link callbacks name PresentationVM, which needs WindowsBase to load; its LinkImportedFile looks the file up
            // as PCOLiveVM's does (SongSelect's link: PCOTests), so the song imported beneath the import window links to a plan item.
            var pco = Made<PCOLiveVM>();
            // The callback links the file written by the import to this plan cue, which then
            // carries the song's name.
            var cue = new DO.Cues.PCO.PCOPlanCue();
            var library = MultiTracksSetUp();
            _manager.MultiTracksConsumer.Authorize("me@church.org", "secret");
            MultiTracksHelper.Import(_manager.MultiTracksConsumer, new MultiTracksSearchResult { ID = "m1" }, 0, null, default, "Way Maker", library, null,
                (file, process) => pco.LinkImportedFile(cue, file, process, DO.Analytics.PlaceholderLinkSource.QuickSearch), null);
            Assert.Equal("Way Maker", cue.DocumentAction.Presentation.Name);
        }

        /// <summary>
        /// Writes one account owning only m1, plus two songs: m1 with three lines in one section,
        /// and m2 in F# minor with no sections. Returns a new, uniquely named library to import
        /// into.
        /// </summary>
        private Library MultiTracksSetUp()
        {
            var folder = DO.Preferences.Services.Settings.MultiTracksFolder;
            File.WriteAllText(Path.Combine(folder, "accounts.json"), "[{\"Email\":\"me@church.org\",\"Password\":\"secret\",\"Owned\":[\"m1\"]}]");
            File.WriteAllText(Path.Combine(folder, "songs.json"), "[{\"ID\":\"m1\",\"Title\":\"Way Maker\",\"Artist\":\"Sinach\",\"Key\":\"E\",\"HasChords\":true,\"HasAutomation\":true," +
                "\"Sections\":[{\"Name\":\"Verse\",\"Lines\":[\"a\",\"b\",\"c\"]}]},{\"ID\":\"m2\",\"Title\":\"Way Home\",\"Artist\":\"X\",\"Key\":\"F#\",\"Minor\":true,\"Sections\":[]}]");
            return DataVault.LibraryCollection.Add("Songs " + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void MultiTracksSearchesPreviewsAndImportsWithKeyAndLinesPerSlide()
        {
            var library = MultiTracksSetUp();
            var consumer = _manager.MultiTracksConsumer;
            string error = null;
            MultiTracksSearchResults found = null;
            // Searching before sign-in reports an error through the error callback.
            consumer.GetSearchResults("way", r => found = r, e => error = e, 1, 100);
            Assert.NotNull(error);
            Assert.False(consumer.Authorize("me@church.org", "nope"));
            Assert.True(consumer.Authorize("me@church.org", "secret"));
            consumer.GetSearchResults("way", r => found = r, e => error = e, 1, 100);
            // Both songs match "way"; the test expects this order.
            Assert.Equal(new[] { "Way Home", "Way Maker" }, found.Items.Select(i => i.Title));

            var preview = new MultiTracksPreviewVM { ActiveSearchResult = found.Items[0] };
            // The key F# with Minor set is shown as "F#m".
            Assert.Equal("F#m", preview.MusicalKey);

            // Imports m1 in G with two lines per slide: lines a, b, c become slides "a\r\nb" and
            // "c".
            var item = MultiTracksHelper.Import(consumer, found.Items[1], new Key(Note.G, Scale.Major), 2, null, default, "Way Maker", library, null, null, e => error = e);
            var presentation = (MultiTracksPresentation)item.DocumentAction.Presentation;
            Assert.Equal(Note.G, presentation.Key.Note);
            Assert.Equal(new[] { "a\r\nb", "c" }, presentation.ArrangementGroups.Single().Cues.Select(c => ((CustomSlide)c.SlideAction.Slide).GetText()));
            Assert.True(presentation.IsAvailable);
            Assert.True(library.DoesPresentationExist("Way Maker"));
        }

        [Fact]
        public void MultiTracksRefusesANameAlreadyInTheLibrary()
        {
            var library = MultiTracksSetUp();
            var consumer = _manager.MultiTracksConsumer;
            consumer.Authorize("me@church.org", "secret");
            var song = new MultiTracksSearchResult { ID = "m1", Title = "Way Maker" };
            string error = null;
            Assert.NotNull(MultiTracksHelper.Import(consumer, song, 0, null, default, "Way Maker", library, null, null, e => error = e));
            Assert.Null(error);
            // A second import under the same name returns null, reports an error and adds nothing
            // to the library.
            Assert.Null(MultiTracksHelper.Import(consumer, song, 0, null, default, "Way Maker", library, null, null, e => error = e));
            Assert.NotNull(error);
            Assert.Single(library);
        }

        [Fact]
        public void AnUnownedMultiTracksPresentationStaysUnavailableOnRetry()
        {
            MultiTracksSetUp();
            var consumer = _manager.MultiTracksConsumer;
            consumer.Authorize("me@church.org", "secret");
            var presentation = new MultiTracksPresentation { SongID = "m2" };
            MultiTracksPresentation refreshed = null;
            // The consumer is signed in, but the account does not own m2, so the refreshed
            // presentation stays unavailable and not owned.
            consumer.RefreshAuthorization(presentation, true, p => refreshed = p, null);
            Assert.False(refreshed.IsAvailable);
            Assert.False(refreshed.OwnedByCurrentCustomer);
        }

        [Fact]
        public void AMultiTracksImportHasItsSlidesAndReloadsAsASongLicensedOnlyToItsOwner()
        {
            var library = MultiTracksSetUp();
            var consumer = _manager.MultiTracksConsumer;
            consumer.Authorize("me@church.org", "secret");
            var item = MultiTracksHelper.Import(consumer, new MultiTracksSearchResult { ID = "m1" }, 2, null, default, "Way Maker", library, null, null, null);
            // Three lines at two per slide give two cues.
            Assert.Equal(2, item.DocumentAction.ActiveArrangement.ArrangedCues.Count);

            // A new Library with the same name reads the import back from disk; the reloaded song
            // is unavailable until its authorization is refreshed.
            var reloaded = (MultiTracksPresentation)new Library(library.Name).Single().DocumentAction.Presentation;
            Assert.False(reloaded.IsAvailable);
            consumer.RefreshAuthorization(reloaded);
            Assert.True(reloaded.IsAvailable);
            // Switching to the unowned song makes it unavailable again.
            reloaded.SongID = "m2";
            consumer.RefreshAuthorization(reloaded);
            Assert.False(reloaded.IsAvailable);
        }

        // The pages' and services' constructors make WPF views and timers: each is made without them, given its fields.
        private static T Made<T>(params (string Name, object Value)[] fields)
        {
            // GetUninitializedObject runs no constructor and no field initialiser, so every field
            // not listed keeps its default of null or zero.
            var made = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            // GetField looks only at fields T declares itself, since private fields of base
            // classes are not returned; a wrong name gives null and SetValue then throws.
            fields.ToList().ForEach(f => typeof(T).GetField(f.Name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(made, f.Value));
            return made;
        }

        private static T Page<T>(params (string, object)[] fields) where T : SearchPageVMBase
        {
            var page = Made<T>(fields);
            // Runs the base class's parameterless non-public constructor on the object that
            // already exists, setting up the base state that the uninitialised object lacks.
            typeof(SearchPageVMBase).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes).Invoke(page, null);
            // Only the command fields T declares are set, each to a SearchCommandVM named after
            // the field.
            new[] { "_open", "_linkToItem", "_addToPlaylist" }.Select(n => typeof(T).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance)).Where(f => f != null).ToList().ForEach(f => f.SetValue(page, new SearchCommandVM(f.Name, null, null)));
            return page;
        }

        [Fact]
        public void LibraryResultPreviewsAndOpensAsTheActiveItem()
        {
            var song = new CustomPresentation { Name = "Blessed Assurance" };
            ((CustomSlide)song.AddCue().SlideAction.Slide).Elements.Add(new TextElement { Text = new ElementText("Perfect submission") });
            song.CCLIInfo.Artist = "Fanny Crosby";
            song.CCLIInfo.SongNumber = "22324";
            song.DefaultArrangement.Name = "Short";
            var preview = new LibraryPreviewVM(null);
            // The service gets only the manager, which receives the active item when the result is
            // opened.
            var page = Page<LibrarySearchPageVM>(("_service", Made<LibrarySearchService>(("_manager", _manager))), ("_previewVM", preview));
            var cue = new DocumentCue(song);
            page.SelectedItem = cue;
            // The title joins the name with the arrangement name, the first subtitle is the
            // artist, and the content is the slide text.
            Assert.Equal(("Blessed Assurance - [ Short ]", "Fanny Crosby", "Perfect submission"), (preview.Title, preview.Subtitle1, preview.Content));
            Assert.NotNull(preview.ID);
            var closed = false;
            page.CloseSearch += () => closed = true;
            page.OpenItemCommand.Execute(null);
            // Opening sets the manager's active playlist item and raises CloseSearch.
            Assert.Same(cue, _manager.ActivePlaylistItem);
            Assert.True(closed);
        }

        [Fact]
        public void SignInPagesAreHiddenWithoutHoWAndFallBackToTheLibraryWhenSignedOut()
        {
            var consumer = _manager.SongSelectConsumer;
            // The proxy stands for the library service, and each member returns a default value.
            var library = Page<LibrarySearchPageVM>(("_service", DispatchProxy.Create<ILibrarySearchService, DefaultProxy>()));
            var songSelect = Page<SongSelectSearchPageVM>(("_service", Made<SongSelectSearchService>(("_consumer", consumer), ("_items", new ObservableCollection<SongSelectSearchResult>()))));
            var multiTracks = Page<MultiTracksSearchPageVM>(("_service", Made<MultiTracksSearchService>(("_consumer", _manager.MultiTracksConsumer))));
            DO.Preferences.App.Settings.SelectedSearchPage = QuickSearchType.SongSelect;
            DO.Preferences.General.Settings.ShowHoW = false;
            // With ShowHoW off only the library page is offered, so the saved SongSelect choice
            // falls back to it.
            var hidden = new QuickSearchVM(library, songSelect, multiTracks);
            Assert.Equal(new IQuickSearchPageVM[] { library }, hidden.AvailablePages);
            Assert.Same(library, hidden.ActivePage);

            DO.Preferences.General.Settings.ShowHoW = true;
            File.WriteAllText(Path.Combine(DO.Preferences.Services.Settings.SongSelectFolder, "Accounts.json"), "{\"me@church.org\":\"secret\"}");
            consumer.Authorize("me@church.org", "secret");
            var vm = new QuickSearchVM(library, songSelect, multiTracks);
            // Assigning a context makes the view model pick its page again; while signed in that
            // is the SongSelect page.
            vm.Context = new SearchContext();
            Assert.Same(songSelect, vm.ActivePage);
            consumer.Deauthorize();
            vm.Context = new SearchContext();
            // After sign-out the next context falls back to the library, and that choice is saved
            // to the app preferences.
            Assert.Same(library, vm.ActivePage);
            Assert.Equal(QuickSearchType.Library, DO.Preferences.App.Load().SelectedSearchPage);
        }

        public class DefaultProxy : DispatchProxy
        {
            /// <summary>
            /// A value-type return gets its default instance, such as false or 0; void and
            /// reference-type returns get null.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) => targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
        }
    }
}
