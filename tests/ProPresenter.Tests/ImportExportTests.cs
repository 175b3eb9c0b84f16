/*
 * Drives importing, exporting, printing and Pro6 migration through their process classes and view
 * models against a core built with a null argument. Prompts are replaced by hooks: ImportPrompt's
 * options handler, DialogHelper's path presenter, and small prompt classes for export and print.
 * That way each test sets its answers before the run. Each instance points CommonPaths at a fresh
 * temporary folder and loads the invariant localized strings. Results are read back through the
 * library, the playlist, saved settings and a helper that collects each slide's text.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Pro.Localization;
using Pro.PPTViewer;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Export;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Migration;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.PowerPoint;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.SongSelect;
using ProPresenter.UI.Print;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;
using AppSettings = ProPresenter.DO.Preferences.App;

namespace ProPresenter.Tests
{
    /// <summary>The import commands open WPF dialogs: their tests drive ImportProcess beneath.</summary>
    public class ImportExportTests
    {
        private readonly CoreManager _manager = new CoreManager(new ProCoreInstance(null));
        private readonly string _folder;
        /// <summary>
        /// The GUID in the name keeps this library apart from any other.
        /// </summary>
        private readonly Library _library = new Library("Import " + Guid.NewGuid());
        private readonly Playlist<ProPresenterCue> _playlist = new Playlist<ProPresenterCue>();

        public ImportExportTests()
        {
            _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pp-import-" + Guid.NewGuid())).FullName;
            CommonPaths.ChangeBaseFolder(_folder);
            // Loads strings from the output's resources folder so localized text, such as the
            // clipboard alert checked below, resolves in the invariant culture.
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// Writes text into the test folder and returns the full path.
        /// </summary>
        private string WriteFile(string name, string text)
        {
            File.WriteAllText(Path.Combine(_folder, name), text);
            return Path.Combine(_folder, name);
        }

        /// <summary>
        /// Takes the text of the first shape on each slide of the default arrangement, in order; a
        /// slide with no shape makes First throw.
        /// </summary>
        private static string[] SlideTexts(PresentationBase presentation) =>
            presentation.DefaultArrangement.ArrangedCues.Select(c => ((CustomSlide)c.Source.SlideAction.Slide).Elements.OfType<ClosedBezierPath>().First().Text.AllText).ToArray();

        /// <summary>
        /// Joins the slides with blank lines, so each string is meant to become one slide of the
        /// built presentation.
        /// </summary>
        private static DocumentCue Presentation(string name, params string[] slides) => new DocumentCue(new DocumentOptions(name, string.Join("\n\n", slides)).Presentation);

        /// <summary>
        /// Installs an options handler that lets the test edit or pick options before the import
        /// goes on. With importRemaining true the rest are imported; with false the import aborts.
        /// </summary>
        private static void OnOptions(Action<DocumentOptions[], Action<DocumentOptions>> act, bool importRemaining = true) =>
            ImportPrompt.SetHandleOptions((ImportProcess p, DocumentOptions[] o, Action<DocumentOptions> single, out bool remaining, out bool abort) =>
            {
                act(o, single);
                (remaining, abort) = (importRemaining, !importRemaining);
            });

        /// <summary>
        /// DoubleLine splits at the blank line. SingleLine takes three lines a slide and drops the
        /// blank one. Custom splits at //. None keeps one slide. The last row hands back edited
        /// text with no //, giving two slides. In every row, CRLF comes back as LF.
        /// </summary>
        [Theory]
        [InlineData(BreakMode.DoubleLine, new[] { "A\nB", "C//D\nE" })]
        [InlineData(BreakMode.SingleLine, new[] { "A\nB\nC//D", "E" })]
        [InlineData(BreakMode.Custom, new[] { "A\nB\n\nC", "D\nE" })]
        [InlineData(BreakMode.None, new[] { "A\nB\n\nC//D\nE" })]
        [InlineData(BreakMode.DoubleLine, new[] { "A\nB", "C" }, "A\r\nB\r\n\r\nC")]
        public void TextFileImportSplitsSlidesByBreakMode(BreakMode mode, string[] expected, string edited = null)
        {
            // CRLF line ends, a blank line between B and C, and // inside the third line.
            var path = WriteFile("Song.txt", "A\r\nB\r\n\r\nC//D\r\nE\r\n");
            // edited: the text as the edit window's TextBox hands it back
            OnOptions((options, single) => (options.Single().BreakMode, options[0].CustomDelimiter, options[0].LinesPerSlide, options[0].Text) = (mode, "//", 3, edited ?? options[0].Text));

            // The presentation must go into the library, with a cue named after the file in the
            // playlist.
            new ImportProcess(new[] { path }, _manager.ProCore) { SelectedLibrary = _library, SelectedPlaylist = _playlist }.StartImport();

            Assert.Equal(expected, SlideTexts(Assert.Single(_library).DocumentAction.Presentation));
            Assert.Equal("Song", Assert.Single(_playlist).Name);
        }

        [Fact]
        public void ImportOptionsImportOneThenAbortLeavesTheRest()
        {
            var files = new[] { WriteFile("One.txt", "1"), WriteFile("Two.txt", "2") };
            // The handler imports only the second file's options and then aborts, so One is never
            // imported.
            OnOptions((options, single) => single(options[1]), false);

            new ImportProcess(files, _manager.ProCore) { SelectedLibrary = _library }.StartImport();

            Assert.Equal(new[] { "Two" }, _library.Select(d => d.Name));
        }

        [Fact]
        public void PresentationFilesAndBundlesGoIntoTheLibrary()
        {
            // The .pro file is the presentation serialized as JSON; the bundle is a zip with a
            // copy of it and an empty media entry.
            var pro = WriteFile("Hymn.pro", System.Text.Json.JsonSerializer.Serialize(Presentation("Hymn", "Verse").DocumentAction.Presentation, typeof(CustomPresentation)));
            var bundle = Path.Combine(_folder, "Carol.proBundle");
            using (var zip = ZipFile.Open(bundle, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(pro, "Carol.pro");
                zip.CreateEntry("Media/back.png").Open().Dispose();
            }

            new ImportProcess(new[] { pro, bundle }, _manager.ProCore) { SelectedLibrary = _library }.StartImport();

            // Both hold a presentation named Hymn, so the second is renamed Hymn 2. The bundle's
            // media is expected under Media/Imported in the base folder.
            Assert.Equal(new[] { "Hymn", "Hymn 2" }, _library.Select(d => d.Name));
            Assert.Equal(new[] { "Verse" }, SlideTexts(_library[1].DocumentAction.Presentation));
            Assert.True(File.Exists(Path.Combine(CommonPaths.Base, "Media", "Imported", "back.png")));
        }

        [Fact]
        public void ClipboardTextImportsAsAPresentationAndEmptyHasItsAlert()
        {
            // Clearing the options handler lets the import run with no prompt.
            ImportPrompt.SetHandleOptions(null);
            var request = new MemoryImportRequest("Amazing Grace", "Amazing Grace\nhow sweet\n\nthe sound", null, _library, null, ImportSource.Clipboard);

            new ImportProcess(request, _manager.ProCore).StartImport();

            Assert.Equal(ImportSource.Clipboard, request.Source);
            // A single newline stays inside a slide; a blank line starts the next one.
            Assert.Equal(new[] { "Amazing Grace\nhow sweet", "the sound" }, SlideTexts(Assert.Single(_library).DocumentAction.Presentation));
            // Checks only the localized alert text for an empty clipboard, not an import of an
            // empty one.
            Assert.Equal("The clipboard does not contain any text to import.", LocalizedStrings.Get("IMPORT_ERROR_CLIPBOARD_DOES_NOT_CONTAIN_TEXT_info"));
        }

        [Fact]
        public void EveryReaderSeesTheTextOfShapesAndTextElements()
        {
            // One slide gets its text through SetText and the other through a TextElement, so
            // every reader must find both kinds.
            var song = new CustomPresentation { Name = "Song" };
            ((CustomSlide)song.AddCue().SlideAction.Slide).SetText("typed in the editor");
            ((CustomSlide)song.AddCue().SlideAction.Slide).Elements.Add(new TextElement { Text = new ElementText("from MultiTracks") });
            var cue = new DocumentCue(song);
            var expected = new[] { "typed in the editor", "from MultiTracks" };

            Assert.Equal(expected, PrintManager.GetSlideTexts(cue));
            Assert.Equal(string.Join("\r\n", expected), SongSelectConsumer.LyricsOf(song)); // search and its index
            Assert.Equal(string.Join("\r\n", expected), new LibraryPreviewVM(null) { SelectedPresentation = song }.Content);
            var text = Path.Combine(_folder, "Song.txt");
            // Plain text export writes three lines before the slide texts, which Skip passes over.
            new ExportProcess(new[] { cue }, DocumentExportOption.PlainText, text).StartExport();
            Assert.Equal(expected, File.ReadAllLines(text).Skip(3));
        }

        [Fact]
        public void PowerPointImportMakesASlidePerPowerPointSlideFilledWithItsImage()
        {
            var pptx = Path.Combine(_folder, "Talk.pptx");
            using (var zip = ZipFile.Open(pptx, ZipArchiveMode.Create))
            {
                // All entries are empty; the two slide entries are expected to make two slides.
                new[] { "ppt/presentation.xml", "ppt/slides/slide1.xml", "ppt/slides/slide2.xml", "ppt/slides/_rels/slide1.xml.rels" }.ToList().ForEach(e => zip.CreateEntry(e).Open().Dispose());
            }

            new ImportProcess(new[] { pptx }, _manager.ProCore) { SelectedLibrary = _library }.StartImport();

            var slides = Assert.Single(_library).DocumentAction.Presentation.ArrangementGroups.SelectMany(g => g.Cues).Select(c => (CustomSlide)c.SlideAction.Slide).ToList();
            Assert.Equal(2, slides.Count);
            // Each slide must hold a single element whose media fill points at an image file that
            // exists.
            Assert.All(slides, s => Assert.True(File.Exists(((MediaFill)s.Elements.Single().Fill).Media.SourceFile.FullPath)));
        }

        [Fact]
        public void PowerPointNeedsPowerPointOrAValidViewer()
        {
            // Expects no PowerPoint installed, and the test folder not to count as a viewer.
            Assert.False(PowerPointHelper.IsPowerPointInstalled());
            Assert.False(ViewerFinder.IsValidViewer(_folder));
            // A file with the viewer's executable name, saved as the install path, must count as a
            // valid viewer.
            AppSettings.Settings.PPTViewerInstallPath = WriteFile(ViewerFinder.ViewerExecutable, "MZ");
            Assert.True(ViewerFinder.IsValidViewer(AppSettings.Settings.PPTViewerInstallPath));
        }

        [Fact]
        public void MediaImportGoesIntoTheActiveMediaPlaylist()
        {
            var vm = new MigrationVM(_manager);
            // The command stays disabled until there is an active visual playlist.
            Assert.False(vm.ImportMediaCommand.CanExecute(null));
            _manager.ActiveVisualPlaylist = new VisualPlaylist { Name = "Backgrounds" };
            Assert.True(vm.ImportMediaCommand.CanExecute(null));

            var target = _manager.ActiveVisualPlaylist;
            // Each request's callback imports its file into the captured playlist, so the files
            // arrive there in the given order.
            new ImportProcess(new[] { WriteFile("a.png", ""), WriteFile("b.mp4", "") }.Select(f => new FileImportRequest(f, (o, n) => target.ImportMedia(n))).ToArray(), _manager.ProCore).StartImport();

            Assert.Equal(new[] { "a", "b" }, target.Select(c => Path.GetFileNameWithoutExtension(c.MediaAction.Media.SourceFile.FullPath)));
        }

        [Fact]
        public void Pro6MigrationFindsLibrariesAndReplacesAFolder()
        {
            // A folder that doesn't exist leaves no Pro6 libraries to find.
            ProPresenter.DO.Preferences.Import.Settings.ProPresenter6Folder = Path.Combine(_folder, "none");
            var process = new MigrationProcess();
            process.RefreshFolders();
            Assert.False(process.Pro6Available); // the VM's alert

            var vm = new MigrationVM(_manager);
            var old = new MigrationLibrary("Songs", Path.Combine(_folder, "old"));
            vm.Libraries.Add(old);
            // The path presenter is static; this stub answers the folder dialog and is reset right
            // after.
            DialogHelper.PathPresenter = (filter, name) => Path.Combine(_folder, "new");
            vm.ReplaceLibraryCommand.Execute(old);
            DialogHelper.PathPresenter = null;
            // Replacing must keep the library name and change only its folder.
            Assert.Equal(("Songs", Path.Combine(_folder, "new")), (vm.Libraries[0].Name, vm.Libraries[0].Folder));
        }

        [Fact]
        public void Pro6MigrationKeepsEachSlidesText()
        {
            var name = "Hymns " + Guid.NewGuid();
            // The slide text is stored Base64 encoded in PlainText, so migration must decode it.
            var text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("Amazing grace"));
            Directory.CreateDirectory(Path.Combine(_folder, "pro6", name));
            WriteFile(Path.Combine("pro6", name, "Grace.pro6"), $"<RVPresentationDocument><array><RVDisplaySlide label=\"Verse\"><RVTextElement PlainText=\"{text}\" /></RVDisplaySlide></array></RVPresentationDocument>");
            ProPresenter.DO.Preferences.Import.Settings.ProPresenter6Folder = Path.Combine(_folder, "pro6");
            var process = new MigrationProcess();
            process.RefreshFolders();
            var done = new System.Threading.ManualResetEventSlim();
            // Migration completes through an event, so the test waits on MigrateComplete for up to
            // ten seconds.
            process.MigrateComplete += done.Set;

            process.StartMigration(false, false, false, false, false, null, null);

            Assert.True(done.Wait(10000));
            Assert.Equal(new[] { "Amazing grace" }, SlideTexts(DataVault.LibraryCollection.Single(l => l.Name == name).Single().DocumentAction.Presentation));
        }

        private class Confirmed : IExportImagesPrompt
        {
            /// <summary>
            /// Confirms every export without a window.
            /// </summary>
            public bool Confirm() => true;
        }

        [Fact]
        public void ExportWritesOneImagePerSlideAndKeepsItsSettings()
        {
            var selected = new IDocumentCue[] { Presentation("Hymn", "1", "2", "3") };
            // The interactor exports whatever the lambda returns, here one presentation with three
            // slides.
            var vm = new ExportVM(new ExportImagesInteractor(() => selected), new Confirmed());
            var output = Path.Combine(_folder, "Export");
            vm.Directory = output;
            vm.ImageExportExtension = ImageExportExtension.PNG;
            vm.IncludeMedia = false;

            vm.ExportToImagesCommand.Execute(null);

            Assert.Equal("Hymn", vm.ExportName);
            var files = Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            // One file per slide, named after the presentation with the slide number.
            Assert.Equal(new[] { "Hymn 1.png", "Hymn 2.png", "Hymn 3.png" }, files);
            var png = File.ReadAllBytes(Path.Combine(output, files[0]));
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
            Assert.Equal(new byte[] { 0, 0, 7, 128, 0, 0, 4, 56 }, png.Skip(16).Take(8)); // 1920 x 1080 in the header
            var saved = AppSettings.Load();
            // The chosen folder, format and media flag must be saved in the app settings.
            Assert.Equal((output, ImageExportExtension.PNG, false), (saved.ExportDirectory, saved.ExportImageExtension, saved.ExportIncludeMedia));
        }

        private class BlankPrompt : IPrintPrompt
        {
            public int Shown;

            /// <summary>
            /// Counts how many times printing blank presentations was confirmed.
            /// </summary>
            public void ConfirmPrintingBlank() => Shown++;
        }

        [Fact]
        public void PrintTakesPresentationsWithSlidesAndPromptsOnBlank()
        {
            var prompt = new BlankPrompt();
            var vm = new PrintVM(prompt);
            var blank = new DocumentCue(new CustomPresentation { Name = "Empty" });
            var hymn = Presentation("Hymn", "Verse one", "Chorus");

            // A selection of only blank presentations can't be printed and shows the prompt once.
            // Adding one with slides makes it printable without a second prompt.
            Assert.False(vm.SetPrintTargetCommmand.CanExecute(new[] { blank }));
            Assert.Equal(1, prompt.Shown);
            Assert.True(vm.SetPrintTargetCommmand.CanExecute(new IDocumentCue[] { blank, hymn }));
            vm.SetPrintTargetCommmand.Execute(new IDocumentCue[] { blank, hymn });

            Assert.Equal(new[] { "Verse one", "Chorus" }, PrintManager.GetSlideTexts(hymn));
            Assert.Equal(1, prompt.Shown);
        }
    }
}
