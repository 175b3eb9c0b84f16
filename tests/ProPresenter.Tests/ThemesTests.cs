/*
 * Tests for creating, saving, reloading, clashing, deleting, exporting and importing themes, and
 * for undoable edits to theme slides and output masks. Each test gets its own temporary base
 * folder and loaded strings. Every message dialog answers with `_answer`. TemplateVM is built over
 * DataVault.Themes with the test's Selection and Prompt, and its EditTheme events are recorded in
 * `_edited`. Tests run the view model's commands through NewTheme. They then check both the
 * in-memory DataVault.Themes and a ThemeCollection read back from disk through Reloaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Pro.Common.Components.Reversibility;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.DialogService;
using Pro.UI.Templates;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Import;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Themes;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    public class ThemesTests : IDisposable
    {
        /// <summary>
        /// Supplies the dialog answers (new name, chosen themes, export path) and passes delete
        /// confirmation and conflict resolution to the real ThemePrompt, whose dialogs reach the
        /// presenter set in the constructor.
        /// </summary>
        private readonly Prompt _prompt = new Prompt();
        private readonly Selection _selection = new Selection();
        private readonly TemplateVM _vm;
        private readonly List<Theme> _edited = new List<Theme>();
        /// <summary>
        /// The button value that every message dialog returns; tests set it just before an action
        /// that asks.
        /// </summary>
        private Enum _answer;

        public ThemesTests()
        {
            // A unique folder per test instance keeps theme folders saved by one test out of
            // another test and out of Reloaded.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "pp-themes-" + Guid.NewGuid()));
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            // The lambda reads `_answer` when a dialog is shown, not when it is set up, so later
            // assignments change the reply.
            MessageDialogService.Presenter = r => _answer;
            _vm = new TemplateVM(DataVault.Themes, _selection, _prompt);
            // Recording EditTheme shows which commands open the editor: a new blank theme does, a
            // theme made from the selection does not.
            _vm.EditTheme += _edited.Add;
        }

        /// <summary>
        /// Presenter is static; clearing it stops this instance's closure from answering dialogs in
        /// later tests.
        /// </summary>
        public void Dispose() => MessageDialogService.Presenter = null;

        /// <summary>
        /// Prompt.SaveNewTheme passes Name to the save command, so Name must be set before Execute.
        /// The result is the last theme with exactly that name, or null if none was saved, such as
        /// after a cancelled clash. The match is case-sensitive, so "hymns" and "Hymns" are
        /// different results.
        /// </summary>
        private Theme NewTheme(string name, System.Windows.Input.ICommand command)
        {
            _prompt.Name = name;
            command.Execute(null);
            return DataVault.Themes.LastOrDefault(t => t.Name == name);
        }

        /// <summary>
        /// Reads the themes folder anew, so assertions prove what was written to disk; Single
        /// throws unless exactly one theme has the name.
        /// </summary>
        private static Theme Reloaded(string name) => new ThemeCollection(CommonPaths.Themes).Single(t => t.Name == name);

        [Fact]
        public void NewBlankThemeIsSavedAsFolderLoadsBackAndOpensTheEditor()
        {
            var theme = NewTheme("Worship", _vm.NewThemeCommand);

            // A theme is stored as a folder named after it, with Theme.FileName inside.
            Assert.True(File.Exists(Path.Combine(CommonPaths.Themes, "Worship", Theme.FileName)));
            Assert.Equal(new[] { theme }, _edited);
            // Equal slide IDs in the same order show the reloaded theme holds the same slides.
            Assert.Equal(theme.Select(s => s.ID), Reloaded("Worship").Select(s => s.ID));
        }

        [Fact]
        public void NewThemeFromSelectedSlidesKeepsThem()
        {
            // Only the first slide has its background on, so the expected [true, false] after
            // reload proves both order and property survive.
            _selection.Slides.Add(new CustomSlide { UseBackgroundColor = true });
            _selection.Slides.Add(new CustomSlide());

            NewTheme("Songs", _vm.AddSelectionToNewThemeCommand);

            var loaded = Reloaded("Songs");
            Assert.Equal(new[] { true, false }, loaded.Select(s => s.UseBackgroundColor));
            // Making a theme from the selection saves it without raising EditTheme.
            Assert.Empty(_edited);
        }

        [Fact]
        public void SelectedSlidesAreAddedToATheme()
        {
            // A blank theme starts with one slide whose background is off; the selected slide is
            // appended after it, giving [false, true].
            var theme = NewTheme("Songs", _vm.NewThemeCommand);
            _selection.Slides.Add(new CustomSlide { UseBackgroundColor = true });

            _vm.AddSelectionToThemeCommand.Execute(theme);

            Assert.Equal(new[] { false, true }, Reloaded("Songs").Select(s => s.UseBackgroundColor));
        }

        [Fact]
        public void NameClashCancelsAddsANewVersionOrWritesOver()
        {
            _selection.Slides.Add(new CustomSlide());
            _selection.Slides.Add(new CustomSlide());
            // "Hymns" is saved with two slides; `count` is the baseline for the clash checks.
            var first = NewTheme("Hymns", _vm.AddSelectionToNewThemeCommand);
            var count = DataVault.Themes.Count;

            // "hymns" differs only in case, yet the test expects the conflict question. Cancel
            // saves nothing, so the count is unchanged.
            _answer = ThemeConflictButtons.Cancel;
            NewTheme("hymns", _vm.NewThemeCommand);
            Assert.Equal(count, DataVault.Themes.Count);

            // AddNewVersion saves under the typed name with " 2" appended, adding one theme.
            _answer = ThemeConflictButtons.AddNewVersion;
            NewTheme("hymns", _vm.NewThemeCommand);
            Assert.True(Directory.Exists(Path.Combine(CommonPaths.Themes, "hymns 2")));
            Assert.Equal(count + 1, DataVault.Themes.Count);

            // WriteOver keeps the count, replaces the two slides with a blank theme's single
            // slide, and opens the editor on the original Theme object `first`.
            _answer = ThemeConflictButtons.WriteOver;
            NewTheme("Hymns", _vm.NewThemeCommand);
            Assert.Equal(count + 1, DataVault.Themes.Count);
            Assert.Single(Reloaded("Hymns"));
            Assert.Same(first, _edited.Last());
        }

        [Fact]
        public void DeleteAsksFirstAndRemovesTheFolder()
        {
            var theme = NewTheme("Old", _vm.NewThemeCommand);

            // Deletion waits for the confirmation dialog: Cancel keeps the theme, Ok removes it
            // from the list and deletes its folder.
            _answer = DefaultButtons.Cancel;
            _vm.DeleteThemeCommand.Execute(theme);
            Assert.Contains(theme, DataVault.Themes);

            _answer = DefaultButtons.Ok;
            _vm.DeleteThemeCommand.Execute(theme);
            Assert.DoesNotContain(theme, DataVault.Themes);
            Assert.False(Directory.Exists(theme.Folder));
        }

        [Fact]
        public void ExportWritesTheChosenThemes()
        {
            var a = NewTheme("A", _vm.NewThemeCommand);
            NewTheme("B", _vm.NewThemeCommand);
            // Only A is chosen; the path has no extension because export adds ".proTheme".
            _prompt.Chosen = new[] { a };
            _prompt.Path = Path.Combine(CommonPaths.Base, "export");

            _vm.ExportThemeCommand.Execute(null);

            using (var zip = ZipFile.OpenRead(_prompt.Path + ".proTheme"))
            {
                // The archive holds just A's theme file under an "A/" folder; B is not written.
                Assert.Equal(new[] { "A/" + Theme.FileName }, zip.Entries.Select(e => e.FullName));
            }

            // Imported back (File > Import, or the file opened) it is a theme again.
            DataVault.Themes.Remove(a);
            new ImportProcess(new[] { _prompt.Path + ".proTheme" }, null).StartImport();
            Assert.Equal(a.Select(s => s.ID), DataVault.Themes.Single(t => t.Name == "A").Select(s => s.ID));
        }

        [Fact]
        public void InspectorRenamesTheSlideAndTurnsItsBackgroundOn()
        {
            // The inspector edits the default theme's first slide in place, so setting its Name
            // and UseBackgroundColor is visible on the template object.
            var template = DataVault.Themes.DefaultTheme.First();
            var inspector = new TemplateSlideInspectorVM { SelectedTemplate = template };

            inspector.Name = "Lower third";
            inspector.UseBackgroundColor = true;

            Assert.Equal("Lower third", template.Name);
            Assert.True(template.UseBackgroundColor);
        }

        [Fact]
        public void ThemeSlidesAddMoveDeleteAreOneUndoCommitEachAndSaved()
        {
            var theme = NewTheme("Edit", _vm.NewThemeCommand);
            // The new theme's only slide, "Slide 1", is kept so later moves and removals can name
            // it.
            var first = theme[0];
            // Trace: Add gives [Slide 1, Slide 2]; moving Slide 1 to index 2 gives [Slide 2, Slide
            // 1]; removing it leaves [Slide 2]. Each commit is saved, as each reload shows.
            Commit(theme.UndoStack, () => theme.Add());
            Commit(theme.UndoStack, () => theme.MoveTo(new[] { first }, 2));
            Assert.Equal(new[] { "Slide 2", "Slide 1" }, Reloaded("Edit").Select(s => s.Name));

            Commit(theme.UndoStack, () => theme.Remove(new[] { first }));
            Assert.Single(Reloaded("Edit"));
            // The first Undo restores the removal and the second restores the move, bringing back
            // [Slide 1, Slide 2] on disk.
            theme.UndoStack.Undo();
            theme.UndoStack.Undo();
            Assert.Equal(new[] { "Slide 1", "Slide 2" }, Reloaded("Edit").Select(s => s.Name));
            // Renaming moves the theme's folder: the asset path and the reload both use the new
            // name.
            theme.Name = "Edited";
            Assert.Equal(Path.Combine(CommonPaths.Themes, "Edited", "Assets"), theme.GetAssetPath());
            Assert.Equal(2, Reloaded("Edited").Count);
        }

        [Fact]
        public void MasksAreTheOutputsOnesAddedFromTemplatesMovedRemovedUndoneAndSaved()
        {
            // The mask list held by the output configuration is the same object that ssAPIOutput
            // exposes when built over this manager.
            var manager = new CoreManager(new ProCoreInstance(null));
            var masks = manager.OutputConfiguration.Masks;
            Assert.Same(masks, new ssAPIOutput(manager).OutputConfiguration.Masks);
            var template = DataVault.Themes.DefaultTheme[0];
            // The background is turned on before inserting, so the mask's copied slide can be
            // checked for it.
            template.UseBackgroundColor = true;

            // The blank mask is added outside any commit, so none of the Undo calls below remove
            // it.
            var blank = masks.Add();
            // Trace: Insert at 0 gives [fromTemplate, blank]; moving fromTemplate to index 2 gives
            // [blank, fromTemplate].
            var fromTemplate = Commit(masks.UndoStack, () => masks.Insert(0, template));
            Commit(masks.UndoStack, () => masks.MoveTo(new[] { fromTemplate }, 2));
            Assert.Equal(new[] { blank, fromTemplate }, masks);
            Assert.True(fromTemplate.SlideAction.Slide.UseBackgroundColor);
            // The mask gets a copy of the template slide with its own ID, not the template itself.
            Assert.NotEqual(template.ID, fromTemplate.SlideAction.Slide.ID);

            // Undoing the removal restores blank. A fresh CoreManager then reads the saved masks
            // back, named "Mask" and "Mask 2".
            Commit(masks.UndoStack, () => masks.Remove(blank));
            masks.UndoStack.Undo();
            Assert.Equal(new[] { "Mask", "Mask 2" }, new CoreManager(new ProCoreInstance(null)).OutputConfiguration.Masks.Select(m => m.Name));
        }

        /// <summary>
        /// Wraps the change in BeginCommit/EndCommit so everything it does becomes one undo commit,
        /// and a single Undo reverses all of it.
        /// </summary>
        private static T Commit<T>(UndoStack stack, Func<T> change)
        {
            stack.BeginCommit(UndoActionTypes.PropertiesChanged.ToAction());
            var result = change();
            stack.EndCommit();
            return result;
        }

        /// <summary>
        /// Adapts an Action to the Func overload by returning a throwaway 0.
        /// </summary>
        private static void Commit(UndoStack stack, Action change) => Commit(stack, () => { change(); return 0; });

        /// <summary>
        /// Hands the view model whatever slides a test puts in Slides as the current selection.
        /// </summary>
        private class Selection : ISlideSelectorStrategy
        {
            public List<CustomSlide> Slides { get; } = new List<CustomSlide>();

            public IEnumerable<CustomSlide> GetSelectedSlides() => Slides;
        }

        /// <summary>The real prompt's questions; the dialogs' answers (name, chosen themes, file) given here.</summary>
        private class Prompt : IThemePrompt
        {
            private readonly ThemePrompt _prompt = new ThemePrompt();

            public string Name { get; set; }

            public IEnumerable<Theme> Chosen { get; set; }

            public string Path { get; set; }

            /// <summary>
            /// Calls the save command only if it accepts the name.
            /// </summary>
            public void SaveNewTheme(ICommand<string> saveCommand)
            {
                if (saveCommand.CanExecute(Name))
                {
                    saveCommand.Execute(Name);
                }
            }

            public bool ConfirmDelete(Theme theme) => _prompt.ConfirmDelete(theme);

            /// <summary>
            /// Always reports the export dialog as confirmed, with the chosen themes and path set
            /// by the test.
            /// </summary>
            public bool Export(out IEnumerable<Theme> themes, out string path)
            {
                themes = Chosen;
                path = Path;
                return true;
            }

            public void ResolveConflict(out bool overwrite, out bool abort) => _prompt.ResolveConflict(out overwrite, out abort);
        }
    }
}
