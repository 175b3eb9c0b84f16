/*
 * Works out which text-bearing slide elements a text-style action should read or change, based on
 * the main layout's active inline view and a TargetStrategy. Single reads (current style, whether
 * copying is possible) go through GetElement, which picks at most one ClosedBezierPath. Bulk
 * targets go through GetTargetElements, which returns selected elements, the elements of selected
 * slides, or the elements of every slide in the active editor or presentation. The only state held
 * is the IMainLayoutVM reference, and CanShowTextStylePopover is re-raised when the layout or
 * presentation editor reports a change. ApplyTemplate sends a template to the editor, library or
 * presentation command depending on edit mode and slide selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Pro;
using Pro.UI;
using Pro.UI.Utility;
using Pro.DO;
using Pro.Common.Components;
using Pro.Common.Collections;
using Pro.UI.ViewModels;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ProPresenter.UI.Controls;
//using ProPresenter.UI.Services;
using ProPresenter.UI.ViewModels;
//using ProPresenter.UI.Graphics;

namespace ProPresenter.ViewModels
{
    public class TextStyleFacade : LinkedNotifyPropertyChangedBase, ITextStyleFacade
    {
        private readonly IMainLayoutVM _mainLayoutVM;

        /// <summary>
        /// The popover is offered in the library and library-playlist views, or in the presentation
        /// view only while editing; other views report false even though GetElement can resolve
        /// elements in some of them.
        /// </summary>
        public bool CanShowTextStylePopover =>
            _mainLayoutVM.ActiveInlineView.IsAnyOf(InlineType.LibraryPlaylist, InlineType.Library) ||
            IsPresentationEditMode;

        private bool IsPresentationEditMode =>
            _mainLayoutVM.ActiveInlineView == InlineType.Presentation && _mainLayoutVM.PresentationEditorVM.EditMode == EditMode.Edit;

        internal TextStyleFacade(IMainLayoutVM mainLayoutVM)
        {
            _mainLayoutVM = mainLayoutVM;

            // Ties the two source property names to CanShowTextStylePopover so RaiseLinkedValues
            // can raise it when either one changes.
            LinkProperties(new[]
            {
                nameof(IMainLayoutVM.ActiveInlineView),
                nameof(ISlideEditorVM.EditMode)
            }, nameof(CanShowTextStylePopover));

            // Both sources are subscribed because ActiveInlineView changes come from the layout
            // while EditMode changes come from the presentation editor.
            _mainLayoutVM.PropertyChanged += RaiseLinkedValues;
            _mainLayoutVM.PresentationEditorVM.PropertyChanged += RaiseLinkedValues;
        }

        /// <summary>
        /// Yields null when no element can be resolved for the active view and strategy.
        /// </summary>
        public TextStyle GetCurrentTextStyle(TargetStrategy strategy) =>
            GetElement(strategy)?.GetTextStyle();

        public bool CanCopyTextStyle(TargetStrategy strategy)
        {
            ClosedBezierPath element = GetElement(strategy);

            // A TextShape always qualifies, even with no text; any other element needs non-empty
            // AllText. A null element falls through to the empty-string default, so the result is
            // false.
            return element is TextShape ||
                   !string.IsNullOrEmpty(element?.Text?.AllText ?? string.Empty);
        }

        private ClosedBezierPath GetElement(TargetStrategy strategy)
        {
            switch (_mainLayoutVM.ActiveInlineView)
            {
                case InlineType.LibraryPlaylist:
                case InlineType.Library:
                    // In library views the strategy is ignored and the largest text element of the
                    // selected slide is used; no selection or a non-custom slide gives null.
                    return GetTextElement(_mainLayoutVM.PresentationVM.SelectedSlide?.Source.SlideAction.Slide as CustomSlide);
                case InlineType.Presentation:
                case InlineType.TemplateLibrary:
                case InlineType.MediaLibrary:
                    return GetTextElement(_mainLayoutVM.PresentationEditorVM, strategy);
                case InlineType.TemplateEditor:
                    return GetTextElement(_mainLayoutVM.TemplateEditorVM, strategy);
                default:
                    return null;
            }
        }

        private static ClosedBezierPath GetTextElement(CustomSlide slide) =>
            slide?.GetLargestTextElementInBounds();

        private static ClosedBezierPath GetTextElement(ISlideEditorVM editorVM, TargetStrategy strategy)
        {
            switch (strategy)
            {
                case TargetStrategy.AutomaticAll:
                    // Prefers the first selected canvas element that is a ClosedBezierPath, then
                    // falls back to the largest text element of the first selected slide, which is
                    // null when nothing is selected.
                    return editorVM.SelectedCanvasElements.FirstOrDefaultOf<ClosedBezierPath>() ??
                        GetTextElement(editorVM.SelectedSlides.FirstOrDefault());
                case TargetStrategy.AutomaticSlide:
                    return GetTextElement(editorVM.SelectedSlides.FirstOrDefault());
                case TargetStrategy.ElementOnly:
                    return editorVM.SelectedCanvasElements.FirstOrDefaultOf<ClosedBezierPath>();
                // SelectedSlides, AllElements and AllSlides have no single-element meaning here
                // and resolve to null.
                default:
                    return null;
            }
        }

        public IEnumerable<ClosedBezierPath> GetTargetElements(TargetStrategy targetStrategy)
        {
            // Slide-level strategies gather every element on the selected slides, ElementOnly
            // takes just the selected elements, and the All strategies cover every slide; any
            // other value throws.
            switch (targetStrategy)
            {
                case TargetStrategy.AutomaticAll:
                case TargetStrategy.AutomaticSlide: case TargetStrategy.SelectedSlides:
                    return GetTargetSlideElements();
                case TargetStrategy.ElementOnly:
                    return GetTargetElements();
                case TargetStrategy.AllElements: case TargetStrategy.AllSlides:
                    return GetAllElements();
                default:
                    throw new NotSupportedException();
            }
        }

        private IEnumerable<ClosedBezierPath> GetTargetElements()
        {
            switch (_mainLayoutVM.ActiveInlineView)
            {
                case InlineType.LibraryPlaylist:
                case InlineType.Library:
                {
                    // Distinct on the source cue stops a cue selected more than once from
                    // contributing its elements twice.
                    var elements = _mainLayoutVM.PresentationVM.SelectedSlides
                        .Select(s => s.Source)
                        .Distinct()
                        .SelectMany(GetSlideElements);

                    // When the selection gives no elements, every cue of the active presentation
                    // is used instead. The query is lazy, so Any() and the caller each enumerate
                    // it.
                    return elements.Any() ? elements : GetCues(_mainLayoutVM.PresentationVM.ActivePresentation).SelectMany(GetSlideElements);
                }
                case InlineType.Presentation:
                case InlineType.TemplateLibrary:
                case InlineType.MediaLibrary:
                    return _mainLayoutVM.PresentationEditorVM.SelectedSlideElements.OfType<ClosedBezierPath>();
                case InlineType.TemplateEditor:
                case InlineType.TemplateEditorStage:
                    return _mainLayoutVM.TemplateEditorVM.SelectedSlideElements.OfType<ClosedBezierPath>();
                case InlineType.MaskEditor:
                    return _mainLayoutVM.MaskEditorVM.SelectedSlideElements.OfType<ClosedBezierPath>();
                default:
                    return Array.Empty<ClosedBezierPath>();
            }
        }

        private IEnumerable<ClosedBezierPath> GetAllElements()
        {
            // Static local function shared by the three editor cases; it reads slide.Elements
            // without a null check.
            static IEnumerable<ClosedBezierPath> getElements(CustomSlide slide) => slide.Elements.OfType<ClosedBezierPath>();

            switch (_mainLayoutVM.ActiveInlineView)
            {
                case InlineType.Presentation:
                case InlineType.TemplateLibrary:
                case InlineType.MediaLibrary:
                    return _mainLayoutVM.PresentationEditorVM.Slides.SelectMany(getElements);
                case InlineType.TemplateEditor:
                case InlineType.TemplateEditorStage:
                    return _mainLayoutVM.TemplateEditorVM.Slides.SelectMany(getElements);
                case InlineType.MaskEditor:
                    return _mainLayoutVM.MaskEditorVM.Slides.SelectMany(getElements);
                default:
                    return Array.Empty<ClosedBezierPath>();
            }
        }

        private IEnumerable<ClosedBezierPath> GetTargetSlideElements()
        {
            return getSlides().SelectMany(s => s.Elements.OfType<ClosedBezierPath>());

            // Picks the slides for the active view; the outer SelectMany then flattens their
            // ClosedBezierPath elements.
            IEnumerable<CustomSlide> getSlides()
            {
                switch (_mainLayoutVM.ActiveInlineView)
                {
                    case InlineType.Presentation:
                    case InlineType.TemplateLibrary:
                    case InlineType.MediaLibrary:
                        return _mainLayoutVM.PresentationEditorVM.SelectedSlides;

                    case InlineType.TemplateEditor:
                        return _mainLayoutVM.TemplateEditorVM.SelectedSlides;

                    case InlineType.MaskEditor:
                    case InlineType.TemplateEditorStage:
                        // The mask editor and template stage have no slide-level target here, so
                        // they yield no elements.
                        return Array.Empty<CustomSlide>();

                    default:
                        // Other views try, in order, the presentation view's selected slides, then
                        // the slides of every selected document cue in the library, then the
                        // slides of the library's active document cue.
                        var selectedSlides = _mainLayoutVM.PresentationVM.SelectedSlides;
                        if (selectedSlides.Any())
                            return selectedSlides.Select(s => s.Source.SlideAction.Slide as CustomSlide);

                        var selectedCues = _mainLayoutVM.LibraryVM.SelectedCues.OfType<IDocumentCue>();
                        if (selectedCues.Any())
                            return selectedCues.SelectMany(c => GetCues(c.DocumentAction?.Presentation)).Select(c => c.SlideAction.Slide as CustomSlide);

                        return GetCues(_mainLayoutVM.LibraryVM.ActiveCue is IDocumentCue cue ? cue.DocumentAction?.Presentation : null).Select(c => c.SlideAction.Slide as CustomSlide);
                }
            }
        }

        private static IEnumerable<SlideCue> GetCues(PresentationBase presentation) =>
            presentation?.ArrangementGroups.SelectMany(g => g.Cues) ?? Array.Empty<SlideCue>();

        public void ApplyTemplate(TemplateSlide template)
        {
            // While editing, the template goes to the editor's selected slides; a null command
            // does nothing.
            if (IsPresentationEditMode)
            {
                _mainLayoutVM.PresentationEditorVM.ApplyTemplateToSelectedSlidesCommand?.Invoke(template);
                return;
            }

            // With no slide selected in the presentation view, the library's template command
            // handles it; otherwise the presentation view's command does.
            if (_mainLayoutVM.PresentationVM.SelectedSlides.Empty())
            {
                _mainLayoutVM.LibraryVM.SelectTemplateCommand?.Invoke(template);
                return;
            }

            _mainLayoutVM.PresentationVM.SelectTemplateCommand?.Invoke(template);
        }

        internal static IEnumerable<ClosedBezierPath> GetSlideElements(SlideCue cue)
        {
            // A null cue or a slide that is not a CustomSlide makes the chain null, which the
            // coalesce turns into an empty sequence.
            return (cue?.SlideAction.Slide as CustomSlide)?.Elements
                                                              .OfType<ClosedBezierPath>() ?? Enumerable.Empty<ClosedBezierPath>();
        }
    }
}
