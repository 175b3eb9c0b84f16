/*
 * Tests the theme editor and the mask editor view models, each built over one CoreManager and
 * ssAPIOutput with its own EditorService. Themes come from the static DataVault, and Reloaded
 * reads the themes folder again to check what was saved; mask changes are checked through a fresh
 * CoreManager's output configuration. MessageDialogService.Presenter is replaced for each test by
 * a counter that answers OK, and Dispose clears it. The slide tests expect one undo commit per
 * action, and that deleting every slide or mask still leaves one.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Pro.Common.Mathematics;
using Pro.Localization;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.CCLI;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Themes;
using ProPresenter.UI.Thumbnails;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The theme and mask editors as MainLayoutVM builds them and opens them (EditTemplates, EditMasks).</summary>
    public class ThemeEditorTests : IDisposable
    {
        private readonly CoreManager _manager;
        private readonly TemplateEditorVM _themes;
        private readonly MaskEditorVM _masks;
        private int _alerts;

        public ThemeEditorTests()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "pp-themeeditor-" + Guid.NewGuid()));
            // Invariant-culture strings are loaded; whether loading succeeded is ignored.
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            // Every alert is counted and answered OK instead of showing a dialog.
            MessageDialogService.Presenter = r => { _alerts++; return DefaultButtons.OK; };
            _manager = new CoreManager(new ProCoreInstance(null));
            var output = new ssAPIOutput(_manager);
            _themes = new TemplateEditorVM(new EditorService(_manager, output, new PasteStrategy()));
            _masks = new MaskEditorVM(new EditorService(_manager, output, new PasteStrategy()));
        }

        /// <summary>
        /// Presenter is static, so it is reset after each test.
        /// </summary>
        public void Dispose() => MessageDialogService.Presenter = null;

        /// <summary>
        /// Adds a theme to the vault, takes the last one as the new theme, grows it to the
        /// requested count and opens it in the given mode. A new theme starts with one slide, so
        /// slides 2 adds one and slides 1 adds none, while 0 makes Enumerable.Range throw.
        /// </summary>
        private Theme Open(string name, int slides, EditMode mode = EditMode.DefaultTemplates)
        {
            DataVault.Themes.Add(name);
            var theme = DataVault.Themes.Last();
            Enumerable.Range(1, slides - 1).ToList().ForEach(_ => theme.Add());
            _themes.EditMode = mode;
            _themes.Theme = theme;
            return theme;
        }

        /// <summary>
        /// Reads the themes folder anew; Single throws unless exactly one theme has the name.
        /// </summary>
        private static Theme Reloaded(string name) => new ThemeCollection(CommonPaths.Themes).Single(t => t.Name == name);

        /// <summary>
        /// A drag of one slide dropped onto another, as the editor's move command receives it.
        /// </summary>
        private static DragDropCommandParameters<CustomSlide, PresentationBase> Drag(CustomSlide slide, CustomSlide onto) =>
            new DragDropCommandParameters<CustomSlide, PresentationBase> { Items = new[] { slide }, TargetItem = onto };

        [Fact]
        public void ThemeSlidesAddDuplicateCutPasteDragDelete_OneUndoCommitEach_NeverTheLast()
        {
            var theme = Open("List", 2);
            var (first, second) = (theme[0], theme[1]);
            Assert.Equal(theme.Select(t => t.Slide), _themes.SlideContainers.Select(c => c.Slide));
            var commits = theme.UndoStack.Commits.Count;

            _themes.AddCommand.Execute(null);
            var added = _themes.SelectedSlide;
            _themes.DuplicateCommand.Execute(null);
            _themes.CutCommand.Execute(null);
            _themes.SelectSlide(second);
            _themes.PasteCommand.Execute(null);
            _themes.MoveSlidesCommand.Execute(Drag(first, _themes.Slides.Last()));
            Assert.Equal(new[] { "Slide 3", "Slide 2", "Slide 3", "Slide 1" }, theme.Select(t => t.Name));
            // Four distinct IDs, so copies made by duplicate and paste do not share an ID.
            Assert.Equal(4, theme.Select(t => t.ID).Distinct().Count());
            Assert.Equal(theme.Select(t => t.Slide), _themes.SlideContainers.Select(c => c.Slide));
            // The saved theme must list the same slide IDs in the same order.
            Assert.Equal(theme.Select(t => t.ID), Reloaded("List").Select(t => t.ID));

            _themes.SelectSlide(added);
            _themes.DeleteCommand.Execute(null);
            // Add, duplicate, cut, paste, move and delete: six actions, six commits.
            Assert.Equal(commits + 6, theme.UndoStack.Commits.Count);
            Enumerable.Range(0, 6).ToList().ForEach(_ => theme.UndoStack.Undo());
            Assert.Equal(new[] { first, second }, theme);
            Assert.Equal(new CustomSlide[] { first, second }, _themes.Slides);

            _themes.SelectSlides(theme.ToList());
            // Deleting every slide leaves the theme with second alone.
            _themes.DeleteCommand.Execute(null);
            Assert.Equal(new[] { second }, theme);
            _themes.SelectSlide(second);
            Assert.False(_themes.DeleteCommand.CanExecute(null));

            // The clipboard still holds the cut slide; with nothing selected, the paste adds it
            // after second.
            _themes.SelectSlides(new CustomSlide[0]);
            _themes.PasteCommand.Execute(null);
            Assert.Equal(2, theme.Count);
            Assert.Same(second, theme[0]);
        }

        [Fact]
        public void RenameThemeAndSlide_BackgroundOnOff_OneUndoCommitEach()
        {
            // A name already taken throws an IOException and leaves the name as it was. Three
            // successful changes make three commits, and undoing them brings back the old name,
            // the background flag and the old folder.
            var theme = Open("Old", 1);
            var commits = theme.UndoStack.Commits.Count;
            DataVault.Themes.Add("Taken");
            Assert.ThrowsAny<IOException>(() => _themes.SelectedItemName = "Taken");
            Assert.Equal("Old", theme.Name);

            _themes.SelectedItemName = "New";
            _themes.TemplateSlideInspectorVM.Name = "Title";
            _themes.UsePrimaryBackground = true;

            // The theme's only slide, read back from disk under the new name.
            var loaded = Reloaded("New").Single();
            Assert.Equal(("Title", true), (loaded.Name, loaded.UseBackgroundColor));
            Assert.Equal(commits + 3, theme.UndoStack.Commits.Count);
            Enumerable.Range(0, 3).ToList().ForEach(_ => theme.UndoStack.Undo());
            Assert.Equal(("Old", false), (theme.Name, theme[0].UseBackgroundColor));
            Assert.True(File.Exists(Path.Combine(CommonPaths.Themes, "Old", Theme.FileName)));
        }

        [Fact]
        public void FillMediaIsCopiedIntoTheThemesAssetFolder()
        {
            var theme = Open("Media", 1);
            var png = Path.Combine(CommonPaths.Base, "logo.png");
            // A few bytes are enough; only the copy is checked.
            File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71 });

            // The files come with a drop position, packed in one tuple.
            _themes.ImportMediaCommand.Execute((new[] { new FileInfo(png) }, new Vector2<double>(100, 100)));

            // The element that shows it (AddElement) names WPF's Colors, so the test stops at the copy beneath it
            Assert.True(File.Exists(Path.Combine(theme.GetAssetPath(), "logo.png")));
            // The file must not also land in the general media assets folder.
            Assert.False(File.Exists(Path.Combine(CommonPaths.MediaAssets, "logo.png")));
        }

        [Fact]
        public void DefaultCcliTextureHasACcliTextThatIsKept()
        {
            Theme texture = new CCLIPresentation();
            var slide = texture.Single();
            var ccli = (ClosedBezierPath)slide.Elements.Single();
            Assert.IsType<CCLITextLinkedObject>(ccli.TextLink.LinkedObject);
            var other = new ClosedBezierPath();
            slide.AddElement(other);
            _themes.EditMode = EditMode.CCLILicence;
            _themes.Theme = texture;

            _themes.SelectElementCommand.Execute(other);
            _themes.DeleteElementsCommand.Execute(null);
            _themes.SelectElementCommand.Execute(ccli);
            _themes.DeleteElementsCommand.Execute(null);
            _themes.TextLinkVM.IsTextLinkEnabled = false;
            Assert.True(ccli.TextLink.IsEnabled);

            Assert.Equal(new[] { ccli }, slide.Elements);
            Assert.Equal(1, _alerts);
            Assert.False(_themes.AddCommand.CanExecute(null) || _themes.DeleteCommand.CanExecute(null));
        }

        [Fact]
        public void TheLiveLooksScreenMasksReachTheRendererAtStartAndOnChange()
        {
            var config = _manager.OutputConfiguration;
            var mask = config.Masks.Add();
            config.LiveLook.Live.ScreenLooks.Single().Mask = mask;

            var core = new ProCoreInstance(null);
            var reloaded = new CoreManager(core).OutputConfiguration;
            // Same, not just equal IDs: the core's look holds the very mask object the reloaded
            // configuration lists.
            Assert.Same(reloaded.Masks.Single(), ((AudienceLook)core.AudienceLook).ScreenLooks.Single().Mask);
            Assert.Equal(mask.ID, reloaded.Masks.Single().ID);
            reloaded.LiveLook.Reset();
            Assert.Same(reloaded.LiveLook.Live, core.AudienceLook);
        }

        [Fact]
        public void MasksAreTheOutputsAddDuplicateCutPasteDragRenameDelete_NeverTheLast()
        {
            var masks = new ssAPIOutput(_manager).OutputConfiguration.Masks;
            Assert.Same(masks, _masks.Masks);
            masks.Add();
            _masks.EditMode = EditMode.Mask;
            _masks.SelectSlide(_masks.Slides.First());
            // With one mask only, delete is disabled.
            Assert.False(_masks.DeleteCommand.CanExecute(null));
            var first = masks[0];

            _masks.AddCommand.Execute(null);
            _masks.SelectedItemName = "Side";
            _masks.DuplicateCommand.Execute(null);
            _masks.CutCommand.Execute(null);
            _masks.PasteCommand.Execute(null);
            _masks.MoveSlidesCommand.Execute(Drag(_masks.Slides[0], _masks.Slides.Last()));
            // The rename to Side is carried by the duplicate and the paste, and the move takes the
            // first mask to the end.
            Assert.Equal(new[] { "Side", "Side", "Mask" }, masks.Select(m => m.Name));
            Assert.Equal(3, masks.Select(m => m.SlideAction.Slide.ID).Distinct().Count());
            Assert.Equal(masks.Select(m => m.SlideAction.Slide), _masks.SlideContainers.Select(c => c.Slide));

            _masks.SelectSlides(_masks.Slides.ToList());
            _masks.DeleteCommand.Execute(null);
            Assert.Equal(new[] { first }, masks);
            // A fresh CoreManager reads the masks saved after the delete.
            Assert.Equal(new[] { "Mask" }, new CoreManager(new ProCoreInstance(null)).OutputConfiguration.Masks.Select(m => m.Name));
            // One undo reverses the whole multi-mask delete, back to three.
            masks.UndoStack.Undo();
            Assert.Equal(3, _masks.Slides.Count);
            _masks.SelectSlides(Array.Empty<CustomSlide>());
            // The clipboard still holds the mask that was cut, so pasting with nothing selected
            // appends a fourth, named Side.
            _masks.PasteCommand.Execute(null);
            Assert.Equal(new[] { "Side", "Side", "Mask", "Side" }, masks.Select(m => m.Name));
        }
    }
}
