/*
 * Drives the text inspector and text style view models against a CustomPresentation whose slides
 * hold ClosedBezierPath text elements. The constructor builds a PresentationEditorVM and keeps its
 * selection collection and TextInspectorVM. Tests fill that selection, run the inspector's apply
 * commands, and check both the text settings and the document's undo stack. TextStyleVM is built
 * on a TextStyleFacade over IMainLayoutVM and editor interfaces answered by Fake, a DispatchProxy
 * that returns preset values by property name. The last test writes and reads a presentation file
 * to check that rich text settings survive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Pro.Common.Collections;
using Pro.Editor;
using Pro.Interprocess;
using Pro.Text;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ProPresenter.UI.Commands;
using ProPresenter.UI.Controls;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Editor;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>From the slide editor as MainLayoutVM builds it; MainLayoutVM answers through Fake.</summary>
    public class TextInspectorTests
    {
        /// <summary>
        /// Each AddText call without a slide adds a new cue here, so every element sits on its own
        /// slide.
        /// </summary>
        private readonly CustomPresentation _doc = new();
        private readonly ObservableCollection<ICanvasElement> _selected;
        private readonly TextInspectorVM _vm;
        /// <summary>
        /// The undo action type passed with every apply command below.
        /// </summary>
        private const UndoActionTypes Undo = UndoActionTypes.PropertiesChanged;

        public TextInspectorTests()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "text-" + Guid.NewGuid()));
            // The clipboard is static and shared across tests, so it is emptied before each one.
            ProgramClipboard.Content = null;
            // The nested new(new(null)) calls are target-typed from the EditorService
            // constructor's parameters.
            var editor = new PresentationEditorVM(new EditorService(new(new(null)), null, new PasteStrategy()));
            (_selected, _vm) = (editor.SelectedCanvasElements, (TextInspectorVM)editor.TextInspectorVM);
        }

        /// <summary>
        /// With no slide given, a new cue is added to _doc and the element goes on its slide; the
        /// element is returned for the assertions.
        /// </summary>
        private ClosedBezierPath AddText(string text, CustomSlide slide = null)
        {
            var element = new ClosedBezierPath { Text = text };
            (slide ?? (CustomSlide)_doc.AddCue().SlideAction.Slide).AddElement(element);
            return element;
        }

        /// <summary>
        /// Flattens run settings across all paragraphs in order, one entry per run.
        /// </summary>
        private static IEnumerable<RunSettings> Runs(ClosedBezierPath e) => e.Text.Paragraphs.SelectMany(p => p.Runs).Select(r => r.Settings);

        /// <summary>
        /// Font size of the first run only, which is enough after changes that cover the whole
        /// text.
        /// </summary>
        private static double Size(ClosedBezierPath e) => Runs(e).First().FontSize;

        /// <summary>
        /// Collects the slide of every cue in every arrangement group, cast to CustomSlide, in
        /// group order.
        /// </summary>
        private static List<CustomSlide> Slides(PresentationBase p) => p.ArrangementGroups.SelectMany(g => g.Cues).Select(q => (CustomSlide)q.SlideAction.Slide).ToList();

        /// <summary>
        /// With two elements selected, each of the four apply commands must reach every element.
        /// Two undos then revert the line fill mask and then the font size, so each command is its
        /// own commit.
        /// </summary>
        [Fact]
        public void SelectedElements_TakeDocumentParagraphRunAndLineFillMaskSettings()
        {
            var (a, b) = (AddText("Amazing\ngrace"), AddText("How sweet"));
            _selected.AddRange(new[] { a, b });

            _vm.ApplyDocumentSettingsCommand.Execute(new DocumentSettingsCommandParameters((s, t) => s.VerticalAlignment = TextVerticalAlignment.Top, Undo));
            _vm.ApplyParagraphSettingsCommand.Execute(new ParagraphSettingsCommandParameters((p, r, t) => p.Alignment = ParagraphAlignment.Left, Undo));
            _vm.ApplyRunSettingsCommand.Execute(new RunSettingsCommandParameters((r, t) => r.FontSize = 40, Undo));
            _vm.ApplyLineFillMaskSettingsCommand.Execute(new LineFillMaskCommandParameters((m, t) => m.IsEnabled = true, Undo));

            Assert.All(new[] { a, b }, e => Assert.Equal(TextVerticalAlignment.Top, e.Text.Settings.VerticalAlignment));
            Assert.All(a.Text.Paragraphs.Concat(b.Text.Paragraphs), p => Assert.Equal(ParagraphAlignment.Left, p.Settings.Alignment));
            // Three runs: the two paragraphs of a, then the single one of b.
            Assert.Equal(new double[] { 40, 40, 40 }, Runs(a).Concat(Runs(b)).Select(r => r.FontSize));
            Assert.True(a.LineFillMask.IsEnabled && b.LineFillMask.IsEnabled);
            Assert.Equal(40, _vm.ActiveRunSettings.FontSize);

            _doc.UndoStack.Undo();
            Assert.False(a.LineFillMask.IsEnabled || b.LineFillMask.IsEnabled);
            _doc.UndoStack.Undo();
            // 72 is the size both elements started with.
            Assert.Equal(new double[] { 72, 72 }, new[] { a, b }.Select(Size));
        }

        /// <summary>
        /// With a in edit mode, run settings apply only to the text box selection and paragraph
        /// settings only to the paragraph at the caret. With an empty selection, a run setting goes
        /// to the active settings and not to existing runs.
        /// </summary>
        [Fact]
        public void EditedText_TakesSettingsOnItsSelectionOnly()
        {
            var (a, b) = (AddText("Amazing grace\nHow sweet"), AddText("Other"));
            _selected.AddRange(new[] { a, b });
            a.EditTextbox = new EditTextbox(a.Text);
            a.IsEditModeActive = true;
            var caretMoves = 0;
            _vm.PropertyChanged += (s, e) => caretMoves += e.PropertyName == "CaretIndex" ? 1 : 0;

            // Selecting characters 0 to 7 raises a single CaretIndex change.
            a.EditTextbox.Select(0, 7);
            Assert.Equal(1, caretMoves);
            _vm.ApplyRunSettingsCommand.Execute(new RunSettingsCommandParameters((r, t) => r.Bold = true, Undo));
            // Bolding the first seven characters splits the first paragraph into two runs, so a
            // has three runs with only the first bold, and b is untouched.
            Assert.Equal(new[] { true, false, false }, Runs(a).Select(r => r.Bold));
            Assert.False(Runs(b).Single().Bold);

            // Index 16 lies in the second paragraph: the first paragraph's 13 characters plus its
            // line break put the second one's start at 14.
            a.EditTextbox.Select(16, 0);
            Assert.Equal(16, _vm.CaretIndex);
            _vm.ApplyParagraphSettingsCommand.Execute(new ParagraphSettingsCommandParameters((p, r, t) => p.Alignment = ParagraphAlignment.Right, Undo));
            // The first paragraph keeps Center, so only the caret's paragraph changed.
            Assert.Equal(new[] { ParagraphAlignment.Center, ParagraphAlignment.Right }, a.Text.Paragraphs.Select(p => p.Settings.Alignment));

            // The selection is empty here, so Italic goes to ActiveRunSettings only and no
            // existing run becomes italic.
            _vm.ApplyRunSettingsCommand.Execute(new RunSettingsCommandParameters((r, t) => r.Italic = true, Undo));
            Assert.True(_vm.ActiveRunSettings.Italic);
            Assert.DoesNotContain(Runs(a), r => r.Italic);
        }

        /// <summary>
        /// ListPreset.None is not offered, and the first preset that is offered, applied with one
        /// element selected, sets every paragraph.
        /// </summary>
        [Fact]
        public void ListPresets_AreOfferedAndSetOnParagraphs()
        {
            var a = AddText("One\nTwo");
            _selected.Add(a);
            Assert.DoesNotContain(ListPreset.None, _vm.AvailableListPresets);

            var preset = _vm.AvailableListPresets.First();
            _vm.ApplyParagraphSettingsCommand.Execute(new ParagraphSettingsCommandParameters((p, r, t) => p.ListPreset = preset, Undo));
            Assert.All(a.Text.Paragraphs, p => Assert.Equal(preset, p.Settings.ListPreset));
        }

        /// <summary>
        /// EditMode Edit is appended after the caller's values, so it overwrites any EditMode
        /// given. The main layout reports the presentation view as active and returns this editor.
        /// </summary>
        private static TextStyleVM StyleVM(params (string, object)[] editorValues)
        {
            var editor = Fake.Create<IPresentationEditorVM>(editorValues.Append(("EditMode", EditMode.Edit)).ToArray());
            var main = Fake.Create<IMainLayoutVM>(("ActiveInlineView", InlineType.Presentation), ("PresentationEditorVM", editor));
            return new TextStyleVM(new TextStyleFacade(main));
        }

        /// <summary>
        /// The style copied from a at size 40 reaches b through ElementOnly (the selected slide
        /// element) and c through SelectedSlides (slides[2]); d stays 72 until AllSlides. After a
        /// is changed to 20, applying to all slides takes a's current size rather than the copied
        /// one.
        /// </summary>
        [Fact]
        public void CopiedStyle_PastesOntoElementsSelectedSlidesAndAllSlides()
        {
            var a = AddText("Source");
            var (b, c, d) = (AddText("B"), AddText("C"), AddText("D"));
            // In AddText order, slides[0] holds a, [1] b, [2] c and [3] d.
            var slides = Slides(_doc);
            a.Text.IterateRuns(Range.All, false, r => r.Settings.FontSize = 40);
            var vm = StyleVM(("SelectedCanvasElements", new ObservableCollection<ICanvasElement> { a }),
                ("SelectedSlideElements", new ObservableCollection<SlideElementBase> { b }),
                ("SelectedSlides", new ImmutableObservableCollection<CustomSlide>(new[] { slides[2] })),
                ("Slides", new ObservableCollection<CustomSlide>(slides)));
            Assert.True(vm.CanShowTextStylePopover);

            vm.CopyTextStyleCommand.Execute(null);
            vm.PasteTextStyleCommand.Execute(TargetStrategy.ElementOnly);
            vm.PasteTextStyleCommand.Execute(TargetStrategy.SelectedSlides);
            Assert.Equal(new double[] { 40, 40, 40, 72 }, new[] { a, b, c, d }.Select(Size));

            vm.PasteTextStyleCommand.Execute(TargetStrategy.AllSlides);
            Assert.Equal(40, Size(d));
            // One undo reverts the whole AllSlides paste, so it is a single commit.
            _doc.UndoStack.Undo();
            Assert.Equal(72, Size(d));

            a.Text.IterateRuns(Range.All, false, r => r.Settings.FontSize = 20);
            vm.ApplyTextStyleToAllSlidesCommand.Execute(null);
            Assert.Equal(new double[] { 20, 20, 20 }, new[] { b, c, d }.Select(Size));
        }

        /// <summary>
        /// With the theme editor active, copy and paste use the template editor's selections.
        /// Switching the active view to the main view must still offer the popover.
        /// </summary>
        [Fact]
        public void TextStyle_CopiesAndPastesInTheThemeEditor_AndIsOfferedInTheShowView()
        {
            var (a, b) = (AddText("Source"), AddText("B"));
            a.Text.IterateRuns(Range.All, false, r => r.Settings.FontSize = 40);
            var theme = Fake.Create<ITemplateEditorVM>(("SelectedCanvasElements", new ObservableCollection<ICanvasElement> { a }),
                ("SelectedSlideElements", new ObservableCollection<SlideElementBase> { b }));
            var main = Fake.Create<IMainLayoutVM>(("ActiveInlineView", InlineType.ThemeEditor), ("TemplateEditorVM", theme), ("PresentationEditorVM", Fake.Create<IPresentationEditorVM>()));
            var vm = new TextStyleVM(new TextStyleFacade(main));

            vm.CopyTextStyleCommand.Execute(TargetStrategy.ElementOnly);
            vm.PasteTextStyleCommand.Execute(TargetStrategy.ElementOnly);
            Assert.Equal(40, Size(b));

            ((Fake)(object)main).Values["ActiveInlineView"] = InlineType.MainView;
            Assert.True(vm.CanShowTextStylePopover);
        }

        /// <summary>
        /// Applying a template to the selected slide takes the template's font family but keeps the
        /// slide's own text.
        /// </summary>
        [Fact]
        public void ApplyTemplate_StylesSelectedSlides_KeepingTheirText()
        {
            var slide = (CustomSlide)_doc.AddCue().SlideAction.Slide;
            AddText("Amazing grace", slide);
            var template = new TemplateSlide();
            var styled = new ClosedBezierPath();
            styled.Text.Attributes.RunSettings.FontFamily = "Georgia";
            template.AddElement(styled);
            var selected = new ImmutableObservableCollection<CustomSlide>(new[] { slide });
            var vm = StyleVM(("SelectedSlides", selected),
                ("ApplyTemplateToSelectedSlidesCommand", new RelayCommand<TemplateSlide>(t => _doc.ApplyTemplateToSlides(t, selected))));

            vm.ApplyTemplateCommand.Execute(template);
            var text = slide.Elements.OfType<ClosedBezierPath>().Single();
            Assert.Equal("Amazing grace", text.Text.AllText);
            Assert.Equal("Georgia", text.Text.Attributes.RunSettings.FontFamily);
        }

        /// <summary>
        /// Bold on part of a run, a numbered list on the second paragraph and the line fill mask
        /// must all survive a write and read of the file.
        /// </summary>
        [Fact]
        public void SlidesWithRichText_SaveAndLoad()
        {
            var a = AddText("Amazing grace\nHow sweet");
            // Bolds the first seven characters; the loaded runs show the same three-run split.
            a.Text.IterateRuns(new[] { new Range(0, 7) }, true, r => r.Settings.Bold = true);
            a.Text.Paragraphs[1].Settings.ListPreset = ListPreset.Number;
            a.LineFillMask.IsEnabled = true;
            var path = Path.Combine(CommonPaths.Base, "Song.pro");

            PresentationFile.Write(_doc, path);
            var loaded = Slides(PresentationFile.Read(path)).Single().Elements.OfType<ClosedBezierPath>().Single();

            Assert.Equal("Amazing grace\nHow sweet", loaded.Text.AllText);
            Assert.Equal(new[] { true, false, false }, Runs(loaded).Select(r => r.Bold));
            Assert.Equal(ListPreset.Number, loaded.Text.Paragraphs[1].Settings.ListPreset);
            Assert.True(loaded.LineFillMask.IsEnabled);
        }

        /// <summary>Answers each property of an interface from Values.</summary>
        public class Fake : DispatchProxy
        {
            public readonly Dictionary<string, object> Values = new();

            /// <summary>
            /// Creates the proxy for T and fills its Values; a later entry with the same name
            /// overwrites an earlier one.
            /// </summary>
            public static T Create<T>(params (string Name, object Value)[] values)
            {
                var fake = DispatchProxy.Create<T, Fake>();
                values.ForEach(v => ((Fake)(object)fake).Values[v.Name] = v.Value);
                return fake;
            }

            /// <summary>
            /// Strips get_ from the method name and returns that entry, or null when absent;
            /// arguments are ignored, so methods are answered by their plain name as well.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) => Values.GetValueOrDefault(method.Name.Replace("get_", string.Empty));
        }
    }
}
