/*
 * Shared view-model logic for a slide editing canvas: it holds the slide list, the slide selection
 * and the canvas element selection, and drives the inspector panels, zoom, guidelines and element
 * creation from them. The constructor wires the child inspector view models to the shared
 * SelectedCanvasElements collection, links preference property names to the wrapper properties
 * that depend on them, and subscribes to both selection collections. Assigning SelectedSlide or
 * EditMode pushes the new value into the inspectors that track it. A change to the element
 * selection re-subscribes text paths and recomputes the available and selected inspector tabs.
 * Element commands build a shape, then AddElement sizes, places and inserts it on the selected
 * slide and makes it the sole selection, while derived editors supply the slide commands, the
 * background colours and slide lookup by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Win32;

using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.FileSystem;
using Pro.Common.Mathematics;
using Pro.Common.Utility;
using Pro.DO.Label;
using Pro.DO.Storage;
using Pro.Editor;
using Pro.Editor.Canvas;
using Pro.Editor.Canvas.Snapping.Lines;
using Pro.Localization;
using Pro.UI.Components;

using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Media;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.DO.Slide.Custom.Elements.Strokes;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Slide.Links.Text.Slide;
using ProPresenter.DO.Themes;
using ProPresenter.DO.Timer;
using ProPresenter.UI.Commands;
using ProPresenter.UI.SlideEditor;
using ProPresenter.UI.SlideEditor.Pens;
using ProPresenter.UI.Thumbnails;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels.Editor;

namespace ProPresenter.ViewModels
{
    /// <summary>
    /// A common base for slide editors (Documents and SlideShows).
    /// Includes a subset of the basic properties and commands of a slide editor
    /// </summary>
    public abstract class SlideEditorVM : LinkedNotifyPropertyChangedBase, ISlideEditorVM
    {
        #region Constants

        /// <summary>
        /// Size given to a new shape that arrives with a zero size in PlaceElement, and also the
        /// height of the capture status element, so changing it affects both.
        /// </summary>
        private const Double DefaultNewShapeSize = 180.0;

        // Fixed zoom factors ordered by low to high value
        private static readonly Double[] _fixedZoomFactors = new[] { 0.25, 0.5, 0.75, 1, 1.25, 1.5, 2 };

        #endregion

        #region Private Members
        /// <summary>
        /// Backing store for the multi-slide selection. SelectedSlides exposes it read-only, every
        /// change re-raises OrderedSelectedSlides, and OnSelectedSlidesChanged uses it to keep
        /// SelectedSlide pointing at one of its members.
        /// </summary>
        private readonly ObservableCollection<CustomSlide> _selectedSlides = new ObservableCollection<CustomSlide>();

        private CustomSlide _selectedSlide;
        private EditMode _editMode;
        private IPenTool _activePen;
        private InspectorTab _selectedDocumentTab = InspectorTab.Document;
        private InspectorTab _selectedPropTab = InspectorTab.Props;
        private InspectorTab _selectedTemplateTab = InspectorTab.Template;
        private InspectorTab _selectedShapeTab = InspectorTab.Shape;
        /// <summary>
        /// Starts from the saved preference, so the editor opens at the zoom last stored in
        /// EditorPreferences.
        /// </summary>
        private Double _zoomFactor = EditorPreferences.Settings.ZoomFactor;
        /// <summary>
        /// While true, OnSelectedSlidesChanged leaves SelectedSlide alone even when it drops out of
        /// the selection. OnUpdateSelectedSlidesCommand and the Start/StopIgnoringSelection helpers
        /// set it.
        /// </summary>
        private Boolean _ignoreSelectionChanges;
        private String _penHelperText;
        private Boolean _isCustomZoomInput;
        private Boolean _isNotesInspectorVisible;
        /// <summary>
        /// Drop point of the latest media import, read back in SourceMetadataLoadSuccessful as each
        /// file's metadata arrives. It is a single shared value, so every file of one import is
        /// centred on the same point. Null keeps the placement chosen by PlaceElement.
        /// </summary>
        private Vector2<Double>? _mediaElementPosition;
        /// <summary>
        /// ClosedBezierPath elements currently subscribed for property and web-fill events. A Reset
        /// notification carries no old items, so this list is the only record of which handlers
        /// must be detached.
        /// </summary>
        private readonly List<ClosedBezierPath> _subscribedPaths = new List<ClosedBezierPath>();

        #endregion

        #region Abstract Properties

        /// <summary>
        /// Supported types of slides
        /// </summary>
        public abstract CommandTargetType CommandTargetType { get; }

        /// <summary>
        /// The primary background property used for the canvas background (varies by edit mode)
        /// </summary>
        public abstract Boolean UsePrimaryBackground { get; set; }

        /// <summary>
        /// The secondary background property used for the canvas background (varies by edit mode)
        /// </summary>
        public abstract Boolean UseSecondaryBackground { get; set; }

        /// <summary>
        /// Display name of the item
        /// </summary>
        public abstract String SelectedItemName { get; set; }

        /// <summary>
        /// Command to add new slide
        /// </summary>
        public abstract ICommand<TemplateSlide> AddCommand { get; }

        /// <summary>
        /// Command to duplicate selected slides
        /// </summary>
        public abstract ICommand DuplicateCommand { get; }

        /// <summary>
        /// Command to copy selected slides to clipboard
        /// </summary>
        public abstract ICommand CopyCommand { get; }

        /// <summary>
        /// Command to cut selected slides to clipboard
        /// </summary>
        public abstract ICommand CutCommand { get; }

        /// <summary>
        /// Command to paste slides from clipboard
        /// </summary>
        public abstract ICommand PasteCommand { get; }

        /// <summary>
        /// Command to delete selected slides
        /// </summary>
        public abstract ICommand DeleteCommand { get; }
        #endregion

        #region Properties

        /// <summary>
        /// The editor service for this editor
        /// </summary>
        protected IEditorService Service { get; }

        /// <summary>
        /// The slides contained within the document/slide show
        /// </summary>
        public ObservableCollection<CustomSlide> Slides { get; } = new ObservableCollection<CustomSlide>();

        /// <summary>
        /// The currently selected slide
        /// </summary>
        public CustomSlide SelectedSlide
        {
            get => _selectedSlide;
            // Private so that slide selection goes through _selectedSlides.
            // OnSelectedSlidesChanged is the only place in this class that assigns it.
            private set => SetValue(ref _selectedSlide, value, (o, n) =>
            {
                // Moves the property-change forwarding from the old slide to the new one, so edits
                // on a slide that is no longer selected stop re-raising linked values here.
                if (o != null)
                {
                    o.PropertyChanged -= RaiseLinkedValues;
                }
                if (n != null)
                {
                    n.PropertyChanged += RaiseLinkedValues;

                    // ToArray takes a snapshot of the matching elements before the loop. Each web
                    // fill has its cached bitmap cleared and is redrawn by the service at the
                    // element's current size, so web content is rendered again each time the slide
                    // becomes the selected one.
                    foreach (ClosedBezierPath e in n.Elements.Where(e => e is ClosedBezierPath { Fill: HTMLFill }).ToArray())
                    {
                        ((HTMLFill)e.Fill).Bitmap = null;
                        Service.DrawWebFill((HTMLFill)e.Fill, e.Size);
                    }
                }

                // Link all the model's we need to have the right slide
                ShapeInspectorVM.SelectedSlide = n;
                SlideInspectorVM.SelectedSlide = n;
                BuildInspectorVM.SelectedSlide = n;
                TextLinkVM.SelectedSlide = n;
                // With no selected slide the build inspector gets null rather than keeping the
                // previous slide's builds.
                BuildInspectorVM.Builds = n?.Builds;

                // Hook for derived editors. It runs after the inspectors already hold the new
                // slide.
                OnSelectedSlideChanged(o, n);
            });
        }

        /// <summary>
        /// The current set of selected slides in the document/slideshow
        /// </summary>
        public ImmutableObservableCollection<CustomSlide> SelectedSlides
        {
            // Read-only wrapper over the private collection. The constructor attaches
            // OnSelectedSlidesChanged through this view.
            get => _selectedSlides.ConvertImmutable();
        }

        /// <summary>
        /// Returns the selected slides in the order they appear in the document/slideshow
        /// </summary>
        public IEnumerable<CustomSlide> OrderedSelectedSlides
        {
            // Sorts by each slide's index in Slides, so a selection made as C then A comes back as
            // A, C. A selected slide that is not in Slides gets IndexOf -1 and sorts first.
            get => _selectedSlides.OrderBy(s => Slides.IndexOf(s));
        }

        /// <summary>
        /// Controls the editor/previewer output releated to a document's playback
        /// </summary>
        public ssAPIOutput OutputController => Service.OutputController;
        #endregion

        #region Settings Wrappers
        private EditorPreferences Settings
        {
            // Shared preference object. Its PropertyChanged is forwarded into this view model by
            // the constructor, which lets the wrapper properties below re-raise.
            get { return EditorPreferences.Settings; }
        }

        public EditMode EditMode
        {
            get { return _editMode; }
            set
            {
                // On a change, pushes the new mode into each child view model that filters by
                // mode, then raises every property whose getter reads EditMode, so bound views
                // re-evaluate tabs, the add menu, the notes tab and the checkerboard.
                SetValue(ref _editMode, value, (o, n) => {
                    ShapeInspectorVM.EditMode = n;
                    TextInspectorVM.EditMode = n;
                    TextLinkVM.EditMode = n;
                    PasteStrategy.EditMode = n;
                    TemplateSlideInspectorVM.EditMode = n;
                    BuildInspectorVM.EditMode = n;

                    OnPropertyChanged(nameof(AvailableInspectorTabs));
                    OnPropertyChanged(nameof(SelectedInspectorTab));
                    OnPropertyChanged(nameof(IsTemplateEditMode));
                    OnPropertyChanged(nameof(IsSlideEditMode));
                    OnPropertyChanged(nameof(CanShowSlideNotes));
                    OnPropertyChanged(nameof(ShowFullAddMenu));
                    OnPropertyChanged(nameof(ShowCheckerboard));
                });
            }
        }

        /// <summary>
        /// Slides elements contained in the current slide
        /// </summary>
        public ObservableCollection<SlideElementBase> SelectedSlideElements
        {
            // Two-way view of SelectedCanvasElements typed as slide elements. The element commands
            // and the build inspector work through it, while the canvas works with the
            // canvas-element collection.
            get => SelectedCanvasElements.ConvertTwoWay();
        }

        /// <summary>
        /// Currently selected canvas elements in the current slide
        /// Use to update from canvas which our selections
        /// </summary>
        public ObservableCollection<ICanvasElement> SelectedCanvasElements { get; } = new ObservableCollection<ICanvasElement>();

        /// <summary>
        /// The color of the slide guidelines (only controls the user selectable static guidelines)
        /// </summary>
        public Color SlidesGuidesColor { get => Settings.SlideGuidelineColor; set => Settings.SlideGuidelineColor = value; }

        /// <summary>
        /// Controls the color of the Template guidelines
        /// </summary>
        public Color TemplateGuidesColor { get => Settings.TemplateGuidelineColor; set => Settings.TemplateGuidelineColor = value; }

        /// <summary>
        /// Controls the color of the Alignment guidelines
        /// </summary>
        public Color AlignmentGuidesColor { get => Settings.AlignmentGuidelineColor; set => Settings.AlignmentGuidelineColor = value; }

        /// <summary>
        /// Derived editors override these three colours. Background and SecondaryBackground choose
        /// among them through the UsePrimary/UseSecondary flags.
        /// </summary>
        protected virtual Color PrimaryBackgroundColor => Colors.Transparent;
        protected virtual Color SecondaryBackgroundColor => Colors.Transparent;
        protected virtual Color TertiaryBackgroundColor => Colors.Transparent;

        /// <summary>
        /// Controls the color of the overlapping canvas grid lines
        /// </summary>
        public Color CanvasGridColor { get => Settings.CanvasGridColor; set => Settings.CanvasGridColor = value; }

        /// <summary>
        /// The background color for the slide notes
        /// </summary>
        public Color SlideNoteBackground { get => Settings.SlideNoteBackground; set => Settings.SlideNoteBackground = value; }

        /// <summary>
        /// Should the slide notes ruler in the slide note panel be visible
        /// </summary>
        public Boolean ShowSlideNotesRuler { get => Settings.ShowSlideNotesRuler; set => Settings.ShowSlideNotesRuler = value; }

        /// <summary>
        /// Toggles the visibility of the canvas grid
        /// </summary>
        public Boolean ShowCanvasGrid { get => Settings.ShowCanvasGrid; set => Settings.ShowCanvasGrid = value; }

        /// <summary>
        /// Controls the background color of the area outside of the slide bounds
        /// This changes based on the edit mode. This can also be controlled by a user preference.
        /// </summary>
        public Color Background
        {
            get
            {
                // The choice is nested: primary if UsePrimaryBackground, else secondary if
                // UseSecondaryBackground, else tertiary. Without overrides all three are
                // transparent.
                return UsePrimaryBackground ? PrimaryBackgroundColor : SecondaryBackground;
            }
        }

        public Color SecondaryBackground
        {
            get
            {
                return UseSecondaryBackground ? SecondaryBackgroundColor : TertiaryBackgroundColor;
            }
        }

        /// <summary>
        /// Whether editor mode supports the full set of slide alter options
        /// </summary>
        public Boolean ShowFullAddMenu
        {
            // Stage is the only mode that hides the full add menu.
            get => EditMode != EditMode.Stage;
        }

        /// <summary>
        /// Whether the canvas background should be drawn in a checkerboard pattern for transparencies
        /// </summary>
        public Boolean ShowCheckerboard
        {
            // The preference is stored per edit mode. A mode with no entry reads as false, and
            // setting the property writes or creates the entry for the current mode only.
            get => Settings.ShowCheckerboard.TryGetValue(EditMode, out var show) && show;
            set => Settings.ShowCheckerboard[EditMode] = value;
        }

        /// <summary>
        /// Whether the slide notes are visible or not
        /// </summary>
        public Boolean SlideNotesVisible
        {
            // Layout preference rather than editor preference. The constructor links it and also
            // hides the notes inspector whenever it changes.
            get => Layout.Settings.SlideNotesVisible;
            set => Layout.Settings.SlideNotesVisible = value;
        }
        #endregion

        #region Inspector

        public Boolean IsNotesInspectorVisible
        {
            get => _isNotesInspectorVisible;
            // Set true when the notes text box gains focus and false when the canvas gains focus
            // or notes visibility is toggled.
            private set => SetValue(ref _isNotesInspectorVisible, value);
        }

        /// <summary>
        /// Whether the Notes tab is visible
        /// </summary>
        public Boolean CanShowSlideNotes
        {
            // Only Document mode offers slide notes.
            get => EditMode == EditMode.Document;
        }

        public Boolean IsLocked
        {
            // True if any selected element is locked, so a mixed selection reads as locked and
            // OnLockElementsCommand then unlocks all of them.
            get => SelectedCanvasElements.Any(e => e.IsLocked);
        }

        public Boolean IsHidden
        {
            get => SelectedCanvasElements.Any(e => e.IsHidden);
        }

        private Boolean IsTextTabVisible
        {
            // The Text tab appears as soon as one ClosedBezierPath is among the selected elements,
            // whatever other element types are mixed in.
            get => SelectedCanvasElements.OfType<ClosedBezierPath>().Any();
        }

        /// <summary>
        /// Whether the editor is editing a template or stage layout
        /// </summary>
        public Boolean IsTemplateEditMode
        {
            // Stage counts as a template mode here and is absent from IsSlideEditMode. A mode can
            // therefore be in neither group, but no listed mode is in both.
            get => EditMode == EditMode.ElementTemplate || EditMode == EditMode.ElementLayoutTemplate || EditMode == EditMode.StageLayoutTemplate || EditMode == EditMode.Stage;
        }

        /// <summary>
        /// Whether the editor is editing slides
        /// </summary>
        public Boolean IsSlideEditMode
        {
            // Document, LayoutEditor and Props are the slide-editing modes.
            get => EditMode == EditMode.Document || EditMode == EditMode.LayoutEditor || EditMode == EditMode.Props;
        }

        public Boolean IsScaleToFitActive
        {
            // While true, the zoom link action in the constructor ignores preference zoom changes,
            // and UpdateSortedZoomFactors does not add the current zoom to the offered list.
            get => Settings.ScaleToFit;
            set => Settings.ScaleToFit = value;
        }

        public Boolean ShowSlidesGuides
        {
            get => Settings.ShowSlideGuidelines;
            set => Settings.ShowSlideGuidelines = value;
        }

        public Boolean ShowTemplateGuides
        {
            get => Settings.ShowTemplateGuidelines;
            set => Settings.ShowTemplateGuidelines = value;
        }

        public Boolean ShowRelativeSpacing
        {
            get => Settings.ShowRelativeSpacingGuidelines;
            set => Settings.ShowRelativeSpacingGuidelines = value;
        }

        public Boolean ShowRelativeSizing
        {
            get => Settings.ShowRelativeSizingGuidelines;
            set => Settings.ShowRelativeSizingGuidelines = value;
        }

        public Boolean ShowCenterGuides
        {
            get => Settings.ShowCenterAlignmentGuidelines;
            set => Settings.ShowCenterAlignmentGuidelines = value;
        }

        public Boolean ShowEdgeGuides
        {
            get => Settings.ShowEdgeAlignmentGuidelines;
            set => Settings.ShowEdgeAlignmentGuidelines = value;
        }

        /// <summary>
        /// Returns if any of the editor guidelines (static or smart) are currently enabled
        /// </summary>
        public Boolean GuidelinesEnabled
        {
            // True when any of the six guideline switches is on. The constructor links all six
            // preference names to this property so it re-raises with each of them.
            get => ShowSlidesGuides || ShowTemplateGuides || ShowRelativeSpacing || ShowRelativeSizing || ShowCenterGuides || ShowEdgeGuides;
        }

        /// <summary>
        /// Should the editor canvas ruler be shown
        /// </summary>
        public Boolean IsRulerVisible
        {
            get => Settings.ShowRuler;
            set => Settings.ShowRuler = value;
        }

        /// <summary>
        /// The current zoom factor of the editor canvas
        /// </summary>
        public Double ZoomFactor
        {
            get => _zoomFactor;
            set
            {
                // On a change, the value is written to preferences first because
                // UpdateSortedZoomFactors reads Settings.ZoomFactor, not the field. Then the
                // offered list is rebuilt and the custom input box is closed. The preference write
                // also fires the constructor's zoom link action, which assigns the same value back
                // here when scale-to-fit is off.
                SetValue(ref _zoomFactor, value, (o, n) =>
                {
                    Settings.ZoomFactor = n;
                    UpdateSortedZoomFactors();
                    IsCustomZoomInput = false;
                });
            }
        }

        /// <summary>
        /// Controls the simple grid magnetism distance
        /// </summary>
        public Double CanvasGridSpacing
        {
            get => Settings.CanvasGridSpacing;
            set => Settings.CanvasGridSpacing = value;
        }

        /// <summary>
        /// Controls the overlapping canvas grid subdivisions
        /// </summary>
        public Int32 CanvasGridSubdivisions
        {
            get => Settings.CanvasGridSubdivisions;
            set => Settings.CanvasGridSubdivisions = value;
        }

        /// <summary>
        /// Controls whether or not the input box to set a custom zoom factor is visible
        /// </summary>
        public Boolean IsCustomZoomInput
        {
            // Turned on by ActivateCustomZoomFactorInputCommand and turned off by any change to
            // ZoomFactor.
            get => _isCustomZoomInput; set => SetValue(ref _isCustomZoomInput, value);
        }

        // Bitmask defining the currently available inspector tabs
        public InspectorTab AvailableInspectorTabs
        {
            get
            {
                // Tabs are OR-ed flags. Example: Document mode with one text box selected gives
                // Shape | Text, plus Build when every selected element is a BezierPath. With
                // nothing selected, Document mode starts from Slide | Document.
                InspectorTab tab = InspectorTab.None;

                // If any shape is selected, always use the shape tab
                if (SelectedCanvasElements.Any())
                {
                    // Any selected element replaces the mode-specific tabs with the Shape tab.
                    tab |= InspectorTab.Shape;
                }
                else
                {
                    // If nothing is selected, use the document tab
                    // or the template slide tab depending on Edit Mode
                    switch (EditMode)
                    {
                        // This switch runs only when nothing is selected. A mode without a case
                        // here adds no tab.
                        case EditMode.Props:
                            tab |= InspectorTab.Props;
                            break;
                        case EditMode.Stage:
                            tab |= InspectorTab.StageLayout;
                            break;
                        case EditMode.LayoutEditor:
                            tab |= InspectorTab.SlideLayout;
                            break;
                        case EditMode.ElementTemplate:
                        case EditMode.ElementLayoutTemplate:
                        case EditMode.StageLayoutTemplate:
                            tab |= InspectorTab.Template;
                            break;
                        case EditMode.Document:
                            tab |= InspectorTab.Slide;
                            tab |= InspectorTab.Document;
                            break;
                    }
                }

                // Text is added in every mode, selection or not, whenever IsTextTabVisible holds.
                if (IsTextTabVisible)
                {
                    tab |= InspectorTab.Text;
                }

                // In Document mode every selected element must be a BezierPath. In the two
                // element-template modes and in Props, one BezierPath in the selection is enough.
                // Other modes never get the Build tab.
                if (EditMode == EditMode.Document && SelectedCanvasElements.AllOf<BezierPath>()
                    || (EditMode == EditMode.ElementTemplate || EditMode == EditMode.ElementLayoutTemplate || EditMode == EditMode.Props) && SelectedCanvasElements.AnyOf<BezierPath>())
                {
                    tab |= InspectorTab.Build;
                }

                return tab;
            }
        }

        InspectorTab SelectedDocumentTab
        {
            get
            {
                // Reading this can rewrite the stored choice. If Document was chosen but is not
                // offered, the field becomes Slide and stays Slide, so Document is not restored by
                // itself when it is offered again.
                InspectorTab tab = AvailableInspectorTabs;
                if (_selectedDocumentTab == InspectorTab.Document && !tab.HasFlag(InspectorTab.Document))
                {
                    _selectedDocumentTab = InspectorTab.Slide;
                }
                return _selectedDocumentTab;
            }
        }

        InspectorTab SelectedShapeTab
        {
            get
            {
                // Swaps between Shape and Text when the remembered one is not offered, and writes
                // the swap back to the field. Example: Text was chosen and the selection changes
                // to elements with no ClosedBezierPath, so the field turns into Shape.
                InspectorTab tab = AvailableInspectorTabs;
                if (_selectedShapeTab == InspectorTab.Shape && !tab.HasFlag(InspectorTab.Shape))
                {
                    _selectedShapeTab = InspectorTab.Text;
                }
                else if (_selectedShapeTab == InspectorTab.Text && !tab.HasFlag(InspectorTab.Text))
                {
                    _selectedShapeTab = InspectorTab.Shape;
                }
                return _selectedShapeTab;
            }
        }

        // The currently selected inspector tab (based on the available tabs, and user selection)
        public InspectorTab SelectedInspectorTab
        {
            get
            {
                // With elements selected, every mode uses the remembered shape-side tab. Otherwise
                // Props and the template modes use their own stored field, Stage and LayoutEditor
                // use fixed tabs, and the default arm (Document and any other mode) uses the
                // remembered document-side tab.
                bool hasElementSelected = SelectedCanvasElements.Any();

                InspectorTab selectedElement = EditMode switch
                {
                    EditMode.Props => hasElementSelected ? SelectedShapeTab : _selectedPropTab,
                    EditMode.Stage => hasElementSelected ? SelectedShapeTab : InspectorTab.StageLayout,
                    EditMode.LayoutEditor => hasElementSelected ? SelectedShapeTab : InspectorTab.SlideLayout,
                    EditMode.ElementTemplate or EditMode.ElementLayoutTemplate or EditMode.StageLayoutTemplate => hasElementSelected ? SelectedShapeTab : _selectedTemplateTab,
                    _ => hasElementSelected ? SelectedShapeTab : SelectedDocumentTab
                };

                // A computed tab that is not in the available flags falls back to Shape. Example:
                // Document mode, nothing selected, Build remembered; Build is not offered, so
                // Shape is returned.
                if (!AvailableInspectorTabs.HasFlag(selectedElement))
                {
                    return InspectorTab.Shape;
                }
                return selectedElement;
            }
            set
            {
                // Routes the chosen tab to the field for its group, so switching modes later
                // brings back each group's last choice. Build is stored as both the shape and the
                // document choice. StageLayout and SlideLayout are stored in the document field
                // although the getter uses fixed tabs for those modes. Other values change no
                // field.
                switch (value)
                {
                    case InspectorTab.StageLayout:
                    case InspectorTab.Document:
                    case InspectorTab.SlideLayout:
                    case InspectorTab.Slide:
                        _selectedDocumentTab = value;
                        break;
                    case InspectorTab.Template:
                        _selectedTemplateTab = value;
                        break;
                    case InspectorTab.Props:
                        _selectedPropTab = value;
                        break;
                    case InspectorTab.Shape:
                    case InspectorTab.Text:
                        _selectedShapeTab = value;
                        break;
                    case InspectorTab.Build:
                        _selectedShapeTab = value;
                        _selectedDocumentTab = value;
                        break;
                    default:
                        break;
                }

                // Raised for every value, including values that changed no field, so bindings
                // re-read the computed tab.
                OnPropertyChanged(nameof(SelectedInspectorTab));
            }
        }
        #endregion

        #region Models

        /// <summary>
        /// Document inspector model
        /// </summary>
        public IDocumentInspectorVM DocumentInspectorVM { get; protected set; }

        /// <summary>
        /// Stage Layout inspector model
        /// </summary>
        public IStageLayoutInspectorVM StageLayoutInspectorVM { get; } = new StageLayoutInspectorVM();

        /// <summary>
        /// Slide inspector model
        /// </summary>
        public ISlideInspectorVM SlideInspectorVM { get; }

        /// <summary>
        /// Template Slide inspector model
        /// </summary>
        public ITemplateSlideInspectorVM TemplateSlideInspectorVM { get; } = new TemplateSlideInspectorVM();

        /// <summary>
        /// Props inspector model
        /// </summary>
        public IPropsInspectorVM PropsInspectorVM { get; }

        /// <summary>
        /// Shape inspector model
        /// </summary>
        public IShapeInspectorVM ShapeInspectorVM { get; }

        /// <summary>
        /// Text inspector model
        /// </summary>
        public ITextInspectorVM TextInspectorVM { get; }

        /// <summary>
        /// Text link inspector model
        /// </summary>
        public ITextLinkVM TextLinkVM { get; }

        /// <summary>
        /// Build inspector model
        /// </summary>
        public IBuildInspectorVM BuildInspectorVM { get; }

        /// <summary>
        /// Editor model for element overlay view
        /// </summary>
        public OverlayEditorVM OverlayEditorVM { get; } = new OverlayEditorVM();

        /// <summary>
        /// The currently active custom shape editing pen
        /// </summary>
        public IPenTool ActivePen
        {
            get => _activePen;
            set
            {
                // The DrawingStarted subscription moves to the new pen when it is an
                // OpenBezierPathPen, and the first-step helper text is set. Other pen kinds, and
                // null, leave the previous helper text in place. Only ShowPenHelper, which depends
                // on null, is re-raised.
                SetValue(ref _activePen, value, (o, n) =>
                {
                    if (o is OpenBezierPathPen oldPen)
                    {
                        oldPen.DrawingStarted -= OnPenDraw;
                    }
                    if (n is OpenBezierPathPen newPen)
                    {
                        newPen.DrawingStarted += OnPenDraw;
                        PenHelperText = LocalizedStrings.Get("EDITOR_POPOVER_CUSTOM_SHAPE_DRAWING_STEP_ONE_label");
                    }
                    OnPropertyChanged(nameof(ShowPenHelper));
                });
            }
        }

        /// <summary>
        /// Shows a helper overlay over the canvas to prompt the user how to use certain tools
        /// </summary>
        public bool ShowPenHelper => ActivePen != null;

        /// <summary>
        /// The text for the persistent helper text shown above the canvas
        /// </summary>
        public String PenHelperText
        {
            get => _penHelperText;
            // Advances through the drawing steps: the first when the pen is activated, then the
            // second or third from OnPenDraw.
            private set => SetValue(ref _penHelperText, value);
        }
        #endregion

        #region Paste

        /// <summary>
        /// The editor's paste strategy
        /// </summary>
        protected IPasteStrategy PasteStrategy => Service.PasteStrategy;
        #endregion

        #region Zoom Factors

        /// <summary>
        /// The zoom factors offered to the user, in ascending order
        /// </summary>
        public ObservableCollection<Double> SortedZoomFactors { get; }
        #endregion

        /// <summary>
        /// Holds the visible canvas area. PlaceElement centres new auto-positioned shapes on its
        /// Viewport centre.
        /// </summary>
        public ViewportRequestor ViewportRequestor { get; } = new ViewportRequestor();

        /// <summary>
        /// Available timers from template editing
        /// </summary>
        public IEnumerable<TimerData> Timers => DataVault.TimerDocument.Timers;

        /// <summary>
        /// Media root for copying slide media file into when importing.
        /// </summary>
        protected virtual String MediaRoot => Advanced.Settings.ManageMediaAutomatically ? CommonPaths.MediaAssets : null;

        #region Commands
        #region Canvas Commands

        public ICommand ActivateCustomZoomFactorInputCommand
        {
            // Each command getter in this class builds a new RelayCommand on every read, so
            // commands keep no state between reads and their can-execute delegates look at the
            // live selection and settings.
            get => new RelayCommand(() => IsCustomZoomInput = true);
        }

        public ICommand<Double> ChangeZoomFactorCommand
        {
            get => new RelayCommand<Double>(OnChangeZoomFactorCommand);
        }

        public ICommand ToggleScaleToFitCommand
        {
            get => new RelayCommand(() => IsScaleToFitActive = !IsScaleToFitActive);
        }

        public ICommand<BezierPoint> RemovePointCommand
        {
            // The can-execute guard keeps shapes above their minimum point counts (see
            // RemovePointCanExecute).
            get => new RelayCommand<BezierPoint>(RemovePoint, RemovePointCanExecute);
        }

        /// <summary>
        /// Null here. Only a derived editor that overrides them supplies these commands.
        /// </summary>
        public virtual ICommand BreakTextToNewSlideCommand { get; }
        public virtual ICommand BreakTextToNextSlideCommand { get; }

        #endregion

        #region Slide Commands

        // Command to add a new element to the editor - based on shape type
        public ICommand<ShapeType> AddShapeCommand
        {
            // ElementHelper builds the shape for the selected slide's size, and AddElement then
            // places and selects it.
            get => new RelayCommand<ShapeType>(AddElement);
        }

        public ICommand AddMediaCommand
        {
            get => new RelayCommand(OnAddMediaCommand);
        }

        public ICommand<(FileInfo[] Files, Vector2<double> Position)> ImportMediaCommand
        {
            // The tuple carries the dropped files and the drop point. Each imported file is
            // centred on that point once its metadata has loaded.
            get => new RelayCommand<(FileInfo[], Vector2<double>)>(OnImportMediaCommand);
        }

        public ICommand ActivatePenCommand
        {
            // A new pen is created on every execution. The ActivePen setter moves event
            // subscriptions to it.
            get => new RelayCommand(() => ActivePen = new OpenBezierPathPen());
        }

        public ICommand AddLiveVideoElementCommand
        {
            get => new RelayCommand(OnAddLiveVideoElementCommand);
        }

        public ICommand AddHTMLElementCommand
        {
            get => new RelayCommand(OnAddHTMLElementCommand);
        }
        #endregion

        #region Trigger Commands
        public ICommand TriggerSelectedSlideCommand
        {
            // Disabled without a selected slide, because the handler builds a cue from
            // SelectedSlide.
            get => new RelayCommand(OnTriggerSelectedSlideCommand, () => SelectedSlide != null);
        }
        #endregion

        #region Text Link Commands

        public ICommand<SlideMenuTextMode> AddCurrentStageSlideCommand
        {
            get => new RelayCommand<SlideMenuTextMode>(OnAddCurrentStageSlideCommand);
        }

        public ICommand<SlideMenuTextMode> AddNextStageSlideCommand
        {
            get => new RelayCommand<SlideMenuTextMode>(OnAddNextStageSlideCommand);
        }

        public ICommand<TimerData> AddTimerStageItemCommand
        {
            get => new RelayCommand<TimerData>(OnAddTimerStageItemCommand);
        }

        public ICommand AddMessageCommand
        {
            get => new RelayCommand(OnAddMessageCommand);
        }

        public ICommand AddStageVideoCountDownElementCommand
        {
            get => new RelayCommand(OnAddStageVideoCountDownElementCommand);
        }

        public ICommand AddAudioCountDownElementCommand
        {
            get => new RelayCommand(OnAddAudioCountDownElementCommand);
        }

        public ICommand AddSystemClockElementCommand
        {
            get => new RelayCommand(OnAddSystemClockElementCommand);
        }

        public ICommand AddChordChartElementCommand
        {
            get => new RelayCommand(OnAddChordChartElementCommand);
        }

        public ICommand<ScreenArrangementBase> AddScreenPreviewElementCommand
        {
            get => new RelayCommand<ScreenArrangementBase>(OnAddScreenPreviewElementCommand);
        }

        public ICommand AddPCOLiveElementCommand
        {
            get => new RelayCommand(OnAddPCOLiveElementCommand);
        }

        public ICommand<GroupSourceType> AddGroupElementCommand
        {
            get => new RelayCommand<GroupSourceType>(OnAddGroupElementCommand);
        }

        public ICommand<SlideTargetSourceMode> AddSlideLabelElementCommand
        {
            get => new RelayCommand<SlideTargetSourceMode>(OnAddSlideLabelElementCommand);
        }

        public ICommand AddCaptureStatusElementCommand
        {
            get => new RelayCommand(OnAddCaptureStatusElementCommand);
        }

        public ICommand<SlideTargetSourceMode> AddStaticSlideImageCommand
        {
            get => new RelayCommand<SlideTargetSourceMode>(OnAddSlidePreviewImage);
        }
        #endregion

        #region Element Commands

        public ICommand HideElementsCommand
        {
            // The element commands below are enabled only while at least one element is selected.
            get => new RelayCommand(OnHideElementsCommand, () => SelectedSlideElements.Any());
        }

        public ICommand LockElementsCommand
        {
            get => new RelayCommand(OnLockElementsCommand, () => SelectedSlideElements.Any());
        }

        public ICommand CopyElementsCommand
        {
            get => new RelayCommand(OnCopyElementsCommand, () => SelectedSlideElements.Any());
        }

        public ICommand DuplicateElementsCommand
        {
            get => new RelayCommand(OnDuplicateElementsCommand, () => SelectedSlideElements.Any());
        }

        public ICommand CutElementsCommand
        {
            get => new RelayCommand(OnCutElementsCommand, () => SelectedSlideElements.Any());
        }

        public ICommand PasteElementsCommand
        {
            // Can-execute is delegated to the paste strategy. Reading this getter goes through
            // Service, so it needs the service set by the constructor.
            get => new RelayCommand(OnPasteElementsCommand, PasteStrategy.CanPasteElements);
        }

        public ICommand DeleteElementsCommand
        {
            // Enabled when at least one selected element is unlocked and no selected
            // ClosedBezierPath is in text edit mode. Executing removes every selected element,
            // locked ones included, whereas the unlocked variant below filters locked ones out.
            // ToArray takes a snapshot because removal shrinks the selection during the call.
            get => new RelayCommand(() => OnDeleteElementsCommand(SelectedSlideElements.ToArray()),
                () => SelectedSlideElements.Any(e => !e.IsLocked) && SelectedSlideElements.OfType<ClosedBezierPath>().None(e => e.IsEditModeActive));
        }

        public ICommand DeleteUnlockedElementsCommand
        {
            get => new RelayCommand(() => OnDeleteElementsCommand(SelectedSlideElements.Where(e => !e.IsLocked).ToArray()),
                () => SelectedSlideElements.Any(e => !e.IsLocked) && SelectedSlideElements.OfType<ClosedBezierPath>().None(e => e.IsEditModeActive));
        }
        #endregion

        #region Static Guideline Commands

        public ICommand CopyStaticGuidesCommand
        {
            // Needs a selected slide with at least one static guide. With no selected slide the
            // null-conditional yields null, and ?? turns that into false.
            get => new RelayCommand(OnCopyStaticGuidesCommand, () => SelectedSlide?.StaticGuides.Any() ?? false);
        }

        public ICommand PasteStaticGuidesCommand
        {
            // Enabled only while the clipboard holds an array of static guides.
            get => new RelayCommand(OnPasteStaticGuidesCommand, ClipboardManager.ContainsData<StaticSL[]>);
        }

        public ICommand RemoveAllGuidesCommand
        {
            get => new RelayCommand(OnRemoveAllGuidelinesCommand, () => SelectedSlide?.StaticGuides.Any() ?? false);
        }
        #endregion

        #region Slide Collection Commands

        // Command to select a slide in the current editor
        public ICommand<CustomSlide> SelectSlideCommand
        {
            get => new RelayCommand<CustomSlide>(OnSelectSlideCommand);
        }

        // Command to select all slides in the current editor
        public ICommand SelectAllSlidesCommand
        {
            get => new RelayCommand(OnSelectAllSlidesCommand);
        }

        // Command to select the previous slide
        public virtual ICommand MovePreviousSlideCommand
        {
            // Virtual so that derived editors can replace navigation. Both directions are disabled
            // without a selected slide because the handlers look up its index.
            get => new RelayCommand(OnMovePreviousSlideCommand, () => SelectedSlide != null);
        }

        // Command to select the next slide
        public virtual ICommand MoveNextSlideCommand
        {
            get => new RelayCommand(OnMoveNextSlideCommand, () => SelectedSlide != null);
        }

        public ICommand<DragDropCommandParameters<CustomSlide, PresentationBase>> MoveSlidesCommand
        {
            get => new RelayCommand<DragDropCommandParameters<CustomSlide, PresentationBase>>(OnDragSlidesCommand);
        }

        public ICommand<CustomSlide> UpdateSelectedSlidesCommand
        {
            // A null slide disables the command.
            get => new RelayCommand<CustomSlide>(OnUpdateSelectedSlidesCommand, s => s != null);
        }
        #endregion

        #region Zoom Commands

        public ICommand<Boolean> ZoomCommand
        {
            // A true parameter zooms in and false zooms out. The command is disabled without a
            // selected slide.
            get => new RelayCommand<Boolean>(OnSlideZoomCommand, z => SelectedSlide != null);
        }

        public ICommand ZoomToActualSizeCommand
        {
            get => new RelayCommand(OnZoomToActualSizeCommand, () => SelectedSlide != null);
        }
        #endregion

        // Command to select a template
        public virtual ICommand<TemplateSlide> SelectTemplateCommand
        {
            // Null unless a derived editor overrides it.
            get => null;
        }

        public ICommand SlideNoteTextBoxGotFocusCommand
        {
            // These two focus commands move IsNotesInspectorVisible between the notes box and the
            // canvas.
            get => new RelayCommand(() => IsNotesInspectorVisible = true);
        }

        public ICommand CanvasGotFocusCommand
        {
            get => new RelayCommand(() => IsNotesInspectorVisible = false);
        }

        public ICommand<Int32> SelectSlideByIndexCommand
        {
            get => new RelayCommand<Int32>(OnSelectSlideByIndexCommand);
        }

        public ICommand ToggleGridCommand
        {
            // Executes only while Alt is the sole modifier held, since Keyboard.Modifiers is
            // compared for equality with Alt rather than tested for the flag.
            get => new RelayCommand(() => ShowCanvasGrid = !ShowCanvasGrid,
                () => Keyboard.Modifiers == ModifierKeys.Alt);
        }

        public ICommand<SlideElementBase> SelectElementCommand
        {
            get => new RelayCommand<SlideElementBase>(OnSelectElementCommand, e => e != null);
        }

        // Command to quickly toggle between no guidelines enabled and all guidelines enabled
        public ICommand ToggleAllGuidelinesCommand
        {
            get => new RelayCommand(OnToggleAllGuidelinesCommand);
        }

        public ICommand<ClosedBezierPath> FitToTextCommand
        {
            get => new RelayCommand<ClosedBezierPath>(OnFitToTextCommand);
        }

        public ICommand<ClosedBezierPath> OverlayEditCommand
        {
            // Can execute when the passed element, or the first selected ClosedBezierPath if none
            // is passed, exists and has text linking disabled. A null result fails the property
            // pattern.
            get => new RelayCommand<ClosedBezierPath>(OnOverlayEditCommand, e => (e ?? SelectedCanvasElements.FirstOrDefaultOf<ClosedBezierPath>()) is { TextLink.IsEnabled: false });
        }

        public ICommand BringForwardElementsCommand
        {
            // The four z-order commands map to ZOrderDirection values and act on the current
            // element selection.
            get => new RelayCommand(() => ChangeElementZOrder(ZOrderDirection.BringUp),
                () => SelectedSlideElements.Any());
        }

        public ICommand BringToFrontElementsCommand
        {
            get => new RelayCommand(() => ChangeElementZOrder(ZOrderDirection.BringToTop),
                () => SelectedSlideElements.Any());
        }

        public ICommand SendBackwardElementsCommand
        {
            get => new RelayCommand(() => ChangeElementZOrder(ZOrderDirection.MoveDown),
                () => SelectedSlideElements.Any());
        }

        public ICommand SendToBackElementsCommand
        {
            get => new RelayCommand(() => ChangeElementZOrder(ZOrderDirection.MoveToBottom),
                () => SelectedSlideElements.Any());
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after each explicit zoom change so the view can adjust its scroll position to the
        /// new zoom.
        /// </summary>
        public event Action RequestCanvasScroll;

        #endregion

        #region Constructor

        public SlideEditorVM(IEditorService service)
        {
            // Keep ordered selection up to date
            _selectedSlides.CollectionChanged += (s, e) => OnPropertyChanged(nameof(OrderedSelectedSlides));

            // Service must be assigned before PasteStrategy, OutputController or anything else
            // below is read, because all of them go through it.
            Service = service;

            // EditMode still holds its default value at this point, so the paste strategy starts
            // with that mode. Later changes reach it through the EditMode setter.
            if (PasteStrategy != null)
            {
                PasteStrategy.EditMode = EditMode;
            }

            // The provider's lambdas are evaluated at each use, so the file filter follows the
            // edit mode at pick time (images only in Stage) and the media root follows the current
            // preference.
            SlideInspectorVM = new SlideInspectorVM(new FillMediaProvider(
                new FillMediaValidator(),
                () => EditMode is EditMode.Stage ? FileFilters.ImageOnlyFilter : FileFilters.VisualFilter,
                () => MediaRoot
            ));

            PropsInspectorVM = new PropsInspectorVM(Service.OutputController);

            // The shape inspector observes the same SelectedCanvasElements instance as this class.
            // It is kept in a local of the concrete type so its PropertyChanged can be forwarded
            // further down.
            var shapeInspectorVM = new ShapeInspectorVM(Service.OutputController, SelectedCanvasElements);
            shapeInspectorVM.SetMediaProvider(new FillMediaProvider(
                new FillMediaValidator(),
                () => EditMode is EditMode.Stage ? FileFilters.ImageOnlyFilter : FileFilters.VisualFilter,
                () => MediaRoot
            ));
            ShapeInspectorVM = shapeInspectorVM;

            TextInspectorVM = new Editor.TextInspectorVM(SelectedCanvasElements);
            // CommandTargetType is abstract and is read inside this base constructor, so the
            // derived override runs before the derived constructor body and must not depend on
            // fields that body sets. Document maps to Slide, SlideShow to Playlist and Props to
            // Props. Any other value leaves the text inspector's own default.
            switch (CommandTargetType)
            {
                case CommandTargetType.Document:
                    TextInspectorVM.CommandTargetType = CommandTargetType.Slide;
                    break;

                case CommandTargetType.SlideShow:
                    TextInspectorVM.CommandTargetType = CommandTargetType.Playlist;
                    break;

                case CommandTargetType.Props:
                    TextInspectorVM.CommandTargetType = CommandTargetType.Props;
                    break;
            }

            // The text link and build inspectors also watch the shared selection (the build
            // inspector through the slide-element view). They receive a slide only when the
            // SelectedSlide setter runs later.
            TextLinkVM = new TextLinkVM(DataVault.TimerDocument, SelectedCanvasElements);
            BuildInspectorVM = new BuildInspectorVM(SelectedSlideElements, Service.OutputController, null);

            // Each call pairs a preference property name with the property of this class that
            // depends on it. The pairs work together with the RaiseLinkedValues subscriptions on
            // Settings and Layout.Settings further down.
            LinkProperties(nameof(Settings.AlignmentGuidelineColor), nameof(AlignmentGuidesColor));
            LinkProperties(nameof(Settings.ScaleToFit), nameof(IsScaleToFitActive));
            LinkProperties(nameof(Settings.ShowCenterAlignmentGuidelines), nameof(ShowCenterGuides));
            LinkProperties(nameof(Settings.ShowEdgeAlignmentGuidelines), nameof(ShowEdgeGuides));
            LinkProperties(nameof(Settings.ShowRelativeSizingGuidelines), nameof(ShowRelativeSizing));
            LinkProperties(nameof(Settings.ShowRelativeSpacingGuidelines), nameof(ShowRelativeSpacing));
            LinkProperties(nameof(Settings.ShowRuler), nameof(IsRulerVisible));
            LinkProperties(nameof(Settings.ShowSlideGuidelines), nameof(ShowSlidesGuides));
            LinkProperties(nameof(Settings.ShowTemplateGuidelines), nameof(ShowTemplateGuides));
            LinkProperties(nameof(Settings.SlideGuidelineColor), nameof(SlidesGuidesColor));
            LinkProperties(nameof(Settings.TemplateGuidelineColor), nameof(TemplateGuidesColor));
            LinkProperties(nameof(Settings.ShowCanvasGrid), nameof(ShowCanvasGrid));
            LinkProperties(nameof(Settings.CanvasGridColor), nameof(CanvasGridColor));
            LinkProperties(nameof(Settings.CanvasGridSpacing), nameof(CanvasGridSpacing));
            LinkProperties(nameof(Settings.CanvasGridSubdivisions), nameof(CanvasGridSubdivisions));

            LinkProperties(nameof(Settings.SlideNoteBackground), nameof(SlideNoteBackground));
            LinkProperties(nameof(Settings.ShowSlideNotesRuler), nameof(ShowSlideNotesRuler));
            LinkAction(nameof(Settings.ZoomFactor), () =>
            {
                // Zoom factor updated by binding - value either set by canvas's property or by the user
                if (!IsScaleToFitActive) ZoomFactor = Settings.ZoomFactor;   // User triggered - update zoom factor
            });

            // Any of the six guideline switches changing re-raises GuidelinesEnabled.
            LinkProperties(
                new[] { nameof(Settings.ShowSlideGuidelines), nameof(Settings.ShowTemplateGuidelines), nameof(Settings.ShowRelativeSpacingGuidelines),
                    nameof(Settings.ShowRelativeSizingGuidelines), nameof(Settings.ShowCenterAlignmentGuidelines), nameof(Settings.ShowEdgeAlignmentGuidelines) },
                nameof(GuidelinesEnabled));

            // Notes settings
            LinkProperties(nameof(Layout.Settings.SlideNotesVisible), nameof(SlideNotesVisible));
            // Toggling notes visibility hides the notes inspector, whichever way it is toggled.
            LinkAction(nameof(Layout.Settings.SlideNotesVisible), () => IsNotesInspectorVisible = false);

            // Text or edit-mode changes on a subscribed path re-raise both tab properties, so
            // entering text editing or editing text re-evaluates which tabs exist.
            LinkProperties(new[] { nameof(ClosedBezierPath.Text), nameof(ClosedBezierPath.IsEditModeActive) }, new[] { nameof(SelectedInspectorTab), nameof(AvailableInspectorTabs) });
            // The checkerboard preference is a per-mode collection, so its own change event is
            // needed to re-raise the checkerboard flag and the background colours.
            EditorPreferences.Settings.ShowCheckerboard.CollectionChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(ShowCheckerboard));
                OnPropertyChanged(nameof(PrimaryBackgroundColor));
                OnPropertyChanged(nameof(Background));
            };

            // Static sources forwarded to RaiseLinkedValues. The selected slide and the selected
            // paths are added and removed dynamically elsewhere.
            shapeInspectorVM.PropertyChanged += RaiseLinkedValues;
            Settings.PropertyChanged += RaiseLinkedValues;
            Layout.Settings.PropertyChanged += RaiseLinkedValues;

            SelectedCanvasElements.CollectionChanged += (s, e) =>
            {
                // Reset notifications carry no item lists. On Reset every tracked path is
                // unsubscribed and the paths still in the collection are subscribed again;
                // otherwise only the items in the change are handled. The Reset branch takes
                // ToArray snapshots because the loops below modify _subscribedPaths.
                bool isReset = e.Action == NotifyCollectionChangedAction.Reset;
                IEnumerable<ClosedBezierPath> oldPaths = isReset ? _subscribedPaths.ToArray() : e.OldItems?.OfType<ClosedBezierPath>();
                IEnumerable<ClosedBezierPath> newPaths = isReset ? SelectedCanvasElements.OfType<ClosedBezierPath>().ToArray() : e.NewItems?.OfType<ClosedBezierPath>();
                oldPaths?.ForEach(p =>
                {
                    p.PropertyChanged -= RaiseLinkedValues;
                    // Web-fill draw requests from selected paths are routed to the service only
                    // while those paths are selected.
                    p.DrawWebFill -= Service.DrawWebFill;
                    _subscribedPaths.Remove(p);
                });
                newPaths?.ForEach(p =>
                {
                    p.PropertyChanged += RaiseLinkedValues;
                    p.DrawWebFill += Service.DrawWebFill;
                    _subscribedPaths.Add(p);
                });

                // Any change in the selection can change which tabs exist and the aggregate hidden
                // and locked states.
                OnPropertyChanged(nameof(AvailableInspectorTabs));
                OnPropertyChanged(nameof(SelectedInspectorTab));
                OnPropertyChanged(nameof(IsHidden));
                OnPropertyChanged(nameof(IsLocked));
            };

            // Ensure the current slide has a valid selection
            SelectedSlides.CollectionChanged += OnSelectedSlidesChanged;
            // SortedZoomFactors is empty here, so the first rebuild has no extra factor to carry
            // over and adds the saved zoom unless scale-to-fit is on.
            SortedZoomFactors = new ObservableCollection<double>();
            UpdateSortedZoomFactors();
        }
        #endregion

        #region Virtual Methods (Override to modify response)

        /// <summary>
        /// No-op by default. The SelectedSlide setter calls it last.
        /// </summary>
        protected virtual void OnSelectedSlideChanged(CustomSlide oldValue, CustomSlide newValue)
        {
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Props mode sends the cue to TriggerProp. Every other mode uses TriggerSlide with both
        /// flags set to true.
        /// </summary>
        protected void TriggerSlide(ArrangedCue slide)
        {
            if (EditMode == EditMode.Props)
            {
                Service.TriggerProp(slide);
            }
            else
            {
                Service.TriggerSlide(slide, true, true);
            }
        }

        /// <summary>
        /// Toggle between live and preview of a slide
        /// </summary>
        protected virtual void OnTriggerSelectedSlideCommand()
        {
            // The selected slide's cue is wrapped in a new presentation and a group with an empty
            // label, so triggering does not depend on which document holds the slide.
            TriggerSlide(new ArrangedCue(SelectedSlide.ToCue(), new CueGroup(new CustomPresentation(), new GroupLabel(String.Empty))));
        }
        #endregion

        #region Private Event Helpers

        private void OnChangeZoomFactorCommand(Double value)
        {
            // Scale-to-fit is turned off before ZoomFactor is set so that the zoom link action and
            // the list rebuild treat the value as a user zoom. Example: entering 1.1 makes 1.1
            // appear in the offered list.
            IsScaleToFitActive = false;
            ZoomFactor = value;
            RequestCanvasScroll?.Invoke();
        }

        /// <summary>
        /// A true isNew flag shows the second step's text, and false shows the third.
        /// </summary>
        private void OnPenDraw(BezierPath path, bool isNew) => PenHelperText = LocalizedStrings.Get(isNew ? "EDITOR_POPOVER_CUSTOM_SHAPE_DRAWING_STEP_TWO_label" : "EDITOR_POPOVER_CUSTOM_SHAPE_DRAWING_STEP_THREE_label");

        /// <summary>
        /// The owning shape is searched only among selected elements. If none holds the point, or
        /// the shape is neither a CustomShape nor an OpenBezierPath, nothing is removed.
        /// </summary>
        private void RemovePoint(BezierPoint point)
        {
            BezierPath shape = FindShapeByPoint(point);

            if (shape is CustomShape s)
            {
                s.RemovePoint(point);
            }

            if (shape is OpenBezierPath o)
            {
                o.RemovePoint(point);
            }
        }

        /// <summary>
        /// Keeps closed custom shapes at three points or more and open paths at two or more.
        /// Example: a CustomShape with 3 points gives false, and an OpenBezierPath with 3 points
        /// gives true.
        /// </summary>
        private bool RemovePointCanExecute(BezierPoint point)
        {
            if (point == null)
            {
                return false;
            }

            BezierPath shape = FindShapeByPoint(point);

            if (shape != null)
            {
                int pointCount = shape.Points.Length;

                if (shape is CustomShape)
                {
                    return pointCount > 3;
                }

                if (shape is OpenBezierPath)
                {
                    return pointCount > 2;
                }
            }

            return false;
        }

        private BezierPath FindShapeByPoint(BezierPoint point)
        {
            // Returns the first selected BezierPath whose Points contain the point, or null.
            return SelectedCanvasElements.OfType<BezierPath>().FirstOrDefault(p => p.Points.Contains(point));
        }

        // Prepares a generic element for placement by setting its default size and position
        private void PlaceElement(BezierPath newShape)
        {
            // A zero size is replaced with one built from DefaultNewShapeSize. An AutoPosition
            // shape is then centred in the viewport: a centre of (960, 540) and a size of (180,
            // 180) give a position of (870, 450).
            if (newShape.Size == Vector2<double>.Zero)
            {
                newShape.Size = new(DefaultNewShapeSize);
            }

            if (newShape.AutoPosition)
            {
                newShape.Position = ViewportRequestor.Viewport.Center - (newShape.Size / 2.0);
            }
        }

        protected void AddElement(BezierPath newShape)
        {
            PlaceElement(newShape);

            // In Stage mode a closed path with a solid colour fill is turned black. Other fills
            // and modes are left unchanged.
            if (newShape.PathType == BezierPathType.ClosedBezier && EditMode == EditMode.Stage && ((ClosedBezierPath)newShape).Fill.Type == FillType.SolidColor)
            {
                ((SolidColorFill)((ClosedBezierPath)newShape).Fill).Color = Colors.Black;
            }

            // Needs a selected slide. The add commands have no can-execute guard of their own.
            SelectedSlide.AddElement(newShape);

            // The new element becomes the sole selection, which fires the selection handler that
            // subscribes paths and recomputes tabs.
            SelectedCanvasElements.Clear();
            SelectedCanvasElements.Add(newShape);

            if (newShape is TextShape)
            {
                // Text shapes open the Text tab straight away.
                SelectedInspectorTab = InspectorTab.Text;
                OnPropertyChanged(nameof(SelectedInspectorTab));
            }
        }

        protected void AddElement(ShapeType shapeType)
        {
            // ElementHelper builds the shape from its type and the selected slide's size before
            // the normal add path runs.
            AddElement(ElementHelper.ConstructShape(shapeType, SelectedSlide.Size));
        }
        #endregion

        #region Private Event Handlers
        // Add container with image or video
        private void OnAddMediaCommand()
        {
            // The file filter allows images only in Stage mode. ShowDialog returns a nullable
            // Boolean, so comparing with true treats a cancelled or null result as no choice.
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = EditMode == EditMode.Stage ? FileFilters.ImageOnlyFilter : FileFilters.VisualFilter
            };
            if (dialog.ShowDialog() == true)
            {
                LoadMedia([dialog.FileName]);
            }
        }

        private void OnImportMediaCommand((FileInfo[] Files, Vector2<double> Position) param)
        {
            // The drop point is passed on so each imported file is later centred on it.
            LoadMedia(param.Files.Select(f => f.FullName), param.Position);
        }

        private void LoadMedia(IEnumerable<string> files, Vector2<double>? position = null)
        {
            // Storing the position here, including null for dialog imports, replaces whatever an
            // earlier import left behind.
            _mediaElementPosition = position;
            // Each path becomes an import request whose callback creates an empty media object for
            // the imported file and starts loading its source. No element exists until the
            // metadata callback runs. TargetFolder is null when media is not managed
            // automatically.
            new ImportProcess(files.Select(file => new FileImportRequest(file, (o, n) =>
            {
                var media = MediaHelper.CreateEmptyMedia(n);
                media.MetadataLoadSuccessful += SourceMetadataLoadSuccessful;
                media.MetadataLoadFailed += SourceMetadataLoadfailed;
                (media as VisualMedia)?.SetThumbnailToFullSize();
                media.UpdateSource(n, true);
            })
            {
                TargetFolder = MediaRoot,
            })).StartImport();
        }

        private void SourceMetadataLoadSuccessful(MediaBase media)
        {
            // Both handlers are detached first so each media object produces at most one element.
            media.MetadataLoadSuccessful -= SourceMetadataLoadSuccessful;
            media.MetadataLoadFailed -= SourceMetadataLoadfailed;

            // The element size is the media size limited by the slide size. Example: 3840×2160
            // media on a 1920×1080 slide gives 1920×1080.
            var visualMedia = media as VisualMedia;
            // Make sure element is not bigger than the layout size
            var elementSize = visualMedia.Metadata.Size.Cast<double>().Min(SelectedSlide.Size);
            var element = new RectangleShape
            {
                Fill = new MediaFill { Media = visualMedia },
                Size = elementSize
            };

            // AddElement may first centre the element in the viewport. A drop position then
            // overrides that: dropped at (500, 300) with size (400, 200), the element lands at
            // (300, 200).
            AddElement(element);

            if (_mediaElementPosition.HasValue)
            {
                element.Position = _mediaElementPosition.Value - (elementSize / 2);
            }
        }

        /// <summary>
        /// On failure only the handlers are detached, and no element is added.
        /// </summary>
        private void SourceMetadataLoadfailed(MediaBase media)
        {
            media.MetadataLoadSuccessful -= SourceMetadataLoadSuccessful;
            media.MetadataLoadFailed -= SourceMetadataLoadfailed;
        }

        /// <summary>
        /// The web element takes 80% of the slide size, e.g. 1536×864 on a 1920×1080 slide, and is
        /// named with a localized string.
        /// </summary>
        private void OnAddHTMLElementCommand()
        {
            var element = new RectangleShape
            {
                Fill = new HTMLFill(),
                Size = SelectedSlide.Size * 0.8,
                Name = LocalizedStrings.Get("MEDIA_FILL_TYPE_WEB")
            };

            AddElement(element);
        }

        /// <summary>
        /// The live video element takes 25% of the slide size, e.g. 480×270 on a 1920×1080 slide.
        /// </summary>
        private void OnAddLiveVideoElementCommand()
        {
            var element = new RectangleShape
            {
                Fill = new LiveVideoFill(),
                Size = SelectedSlide.Size * 0.25
            };

            AddElement(element);
        }

        /// <summary>
        /// Initializes element text settings.
        /// </summary>
        /// <param name="slideMode">Slide type.</param>
        /// <param name="element">Slide element to be configured.</param>
        private void MaybeInitializeElementSettings(SlideMenuTextMode slideMode, ClosedBezierPath element)
        {
            // Only the ChordSheet mode changes anything. Every other mode keeps the default text
            // settings.
            if (slideMode == SlideMenuTextMode.ChordSheet)
            {
                // Turn ChordPro on.
                element.Text.Settings.ChordPro.Enabled = true;
                // Use user-defined text color instead of run's text color.
                element.Text.Settings.ChordPro.Color = ProPresenter.DO.Preferences.App.Settings.MultiTracksChordNotationTextColor;
                // Use whatever notation the chordsheet is in.
                element.Text.Settings.ChordPro.Notation = Pro.Text.ChordProNotationType.UseSheet;
            }
        }

        /// <summary>
        /// ProfessionalStage gets a taller 500×400 box, and other modes get 500×150. The text link
        /// follows the current slide in the chosen text mode.
        /// </summary>
        private void OnAddCurrentStageSlideCommand(SlideMenuTextMode slideMode)
        {
            var element = GenerateLinkedElement(
                slideMode == SlideMenuTextMode.ProfessionalStage
                    ? new Vector2<double>(500, 400)
                    : new Vector2<double>(500, 150),
                null,
                new SlideTextLinkedObject(SlideTargetSourceMode.Current, slideMode.ToSlideTextSourceMode()));

            // Initialize chord chart element settings.
            MaybeInitializeElementSettings(slideMode, element);

            AddElement(element);
        }

        /// <summary>
        /// Same sizing and setup as the current-slide element, but linked to the next slide.
        /// </summary>
        private void OnAddNextStageSlideCommand(SlideMenuTextMode slideMode)
        {
            var element = GenerateLinkedElement(
                slideMode == SlideMenuTextMode.ProfessionalStage
                    ? new Vector2<double>(500, 400)
                    : new Vector2<double>(500, 150),
                null,
                new SlideTextLinkedObject(SlideTargetSourceMode.Next, slideMode.ToSlideTextSourceMode()));

            // Initialize chord chart element settings.
            MaybeInitializeElementSettings(slideMode, element);

            AddElement(element);
        }

        /// <summary>
        /// Text-linked elements like this one start with their fill disabled (see
        /// GenerateLinkedElement).
        /// </summary>
        private void OnAddTimerStageItemCommand(TimerData timerData)
        {
            var element = GenerateLinkedElement(new Vector2<double>(400, 150), null, new TimerLinkedObject(timerData));
            AddElement(element);
        }

        private void OnAddMessageCommand()
        {
            var element = GenerateLinkedElement(new Vector2<double>(600, 300), null, new StageMessageLinkedObject());
            AddElement(element);
        }

        private void OnAddStageVideoCountDownElementCommand()
        {
            var element = GenerateLinkedElement(new Vector2<double>(400, 150), null, new VideoCountdownLinkedObject());
            AddElement(element);
        }

        private void OnAddAudioCountDownElementCommand()
        {
            var element = GenerateLinkedElement(new Vector2<double>(400, 150), null, new AudioCountdownLinkedObject());
            AddElement(element);
        }

        private void OnAddSystemClockElementCommand()
        {
            var element = GenerateLinkedElement(new Vector2<double>(400, 150), null, new ClockTextLinkedObject(new ClockData()));
            AddElement(element);
        }

        /// <summary>
        /// There is no text link, so the fill stays enabled. The fill link is assigned after
        /// generation.
        /// </summary>
        private void OnAddChordChartElementCommand()
        {
            var element = GenerateLinkedElement(new Vector2<double>(300, 400));
            element.FillLink.LinkedObject = new ChordChartLinkedObject();
            AddElement(element);
        }

        private void OnAddScreenPreviewElementCommand(ScreenArrangementBase screenArrangement)
        {
            var element = GenerateLinkedElement(new Vector2<double>(300));
            element.FillLink.LinkedObject = new OutputScreenLinkedObject(screenArrangement);
            AddElement(element);
        }

        private void OnAddPCOLiveElementCommand()
        {
            var element = GenerateLinkedElement(new Vector2<double>(600, 300));
            element.FillLink.LinkedObject = new DO.PCO.PCOLiveLinkedObject();
            AddElement(element);
        }

        private void OnAddGroupElementCommand(GroupSourceType groupSourceType)
        {
            var colorData = new GroupColorLinkedObject(groupSourceType);
            var nameData = new GroupNameLinkedObject(groupSourceType);

            // Fill = { IsEnabled = true } is a nested object initializer: it sets IsEnabled on the
            // shape's existing fill rather than assigning a new fill.
            var element = new RoundedRectangleShape
            {
                Size = new Vector2<double>(600, 300),
                CornerRadius = 0.4,
                Stroke = new Stroke
                {
                    IsEnabled = true,
                    StrokeColor = Colors.White,
                    StrokeThickness = 3,
                    Style = StrokeStyle.Solid
                },
                Fill =
                {
                    IsEnabled = true
                }
            };
            // All text runs become white at size 60 before the links are attached.
            element.Text.IterateRuns(System.Range.All, false,
                r =>
                {
                    r.Settings.Fill = new Pro.Text.SolidTextFill(Colors.White);
                    r.Settings.CharacterSize = 60;
                }
            );

            element.FillLink.LinkedObject = colorData;
            element.TextLink.LinkedObject = nameData;

            AddElement(element);
        }

        /// <summary>
        /// Same box as the group element, but colour and text follow the label of the target slide.
        /// </summary>
        private void OnAddSlideLabelElementCommand(SlideTargetSourceMode slideTarget)
        {
            var colorData = new SlideLabelColorLinkedObject(slideTarget);
            var nameData = new SlideLabelTextLinkedObject(slideTarget);

            var element = new RoundedRectangleShape
            {
                Size = new Vector2<double>(600, 300),
                CornerRadius = 0.4,
                Stroke = new Stroke
                {
                    IsEnabled = true,
                    StrokeColor = Colors.White,
                    StrokeThickness = 3,
                    Style = StrokeStyle.Solid
                },
                Fill =
                {
                    IsEnabled = true
                }
            };
            element.Text.IterateRuns(System.Range.All, false,
                r =>
                {
                    r.Settings.Fill = new Pro.Text.SolidTextFill(Colors.White);
                    r.Settings.CharacterSize = 60;
                }
            );

            element.FillLink.LinkedObject = colorData;
            element.TextLink.LinkedObject = nameData;

            AddElement(element);
        }

        /// <summary>
        /// Capture status box: 500 wide with DefaultNewShapeSize as its height, corner radius 0.2
        /// and a mid-grey stroke.
        /// </summary>
        private void OnAddCaptureStatusElementCommand()
        {
            var element = new RoundedRectangleShape
            {
                Size = new Vector2<double>(500.0, DefaultNewShapeSize),
                CornerRadius = 0.2,
                Stroke = new Stroke
                {
                    IsEnabled = true,
                    StrokeColor = Color.FromRgb(127, 127, 127),
                    StrokeThickness = 3,
                    Style = StrokeStyle.Solid
                },
                Fill =
                {
                    IsEnabled = true
                }
            };
            element.Text.IterateRuns(System.Range.All, false,
                r =>
                {
                    r.Settings.Fill = new Pro.Text.SolidTextFill(Colors.White);
                    r.Settings.CharacterSize = 60;
                }
            );

            element.FillLink.LinkedObject = new CaptureStatusColorLinkedObject();
            element.TextLink.LinkedObject = new CaptureTextLinkedObject();

            AddElement(element);
        }

        /// <summary>
        /// Fill link only. With no text link, GenerateLinkedElement leaves the fill enabled.
        /// </summary>
        private void OnAddSlidePreviewImage(SlideTargetSourceMode targetSourceMode)
        {
            var element = GenerateLinkedElement(new Vector2<double>(500, 150), new SlideImageLinkedObject(targetSourceMode));
            AddElement(element);
        }

        /// <summary>
        /// The fill is enabled only when no text link is given, so text-linked elements start with
        /// a disabled fill. All text runs are made white, and both links are assigned even when
        /// null.
        /// </summary>
        private static ClosedBezierPath GenerateLinkedElement(Vector2<double> size, ILinkedFillObject linkedFillObject = null, ILinkedTextObject linkedTextObject = null)
        {
            var element = new RectangleShape
            {
                Size = size,
                Fill =
                {
                    IsEnabled = linkedTextObject == null
                }
            };
            element.Text.IterateRuns(System.Range.All, false,
                r => r.Settings.Fill = new Pro.Text.SolidTextFill(Colors.White));

            element.FillLink.LinkedObject = linkedFillObject;
            element.TextLink.LinkedObject = linkedTextObject;

            return element;
        }

        private void OnHideElementsCommand()
        {
            // Toggles all selected elements together. Example: three elements with one hidden read
            // as hidden, so all three become visible.
            bool hide = !IsHidden;
            SelectedCanvasElements.ForEach(e => e.IsHidden = hide);
            OnPropertyChanged(nameof(IsHidden));
        }

        private void OnLockElementsCommand()
        {
            // Same rule as hiding: one locked element in the selection makes the command unlock
            // them all.
            bool locked = !IsLocked;
            SelectedCanvasElements.ForEach(e => e.IsLocked = locked);
            OnPropertyChanged(nameof(IsLocked));
        }

        private void OnCopyElementsCommand()
        {
            // Copy a clone of all selected elements
            ClipboardManager.SetData(SelectedSlideElements.CloneItems().ToArray());
        }

        private void OnDuplicateElementsCommand()
        {
            // Duplicate the selected elements and select the copies
            var elements = SelectedSlide?.DuplicateElements(SelectedSlideElements, true);

            // The duplicates returned by the slide replace the current selection.
            SelectedSlideElements.Clear();
            SelectedSlideElements.AddRange(elements, true);
        }

        private void OnCutElementsCommand()
        {
            // The copy goes to the clipboard before deletion. Every selected element is then
            // removed, locked ones included.
            OnCopyElementsCommand();

            OnDeleteElementsCommand(SelectedSlideElements.ToArray());
        }

        private void OnPasteElementsCommand()
        { 
            IEnumerable<SlideElementBase> items = PasteStrategy.GetPastableItems();

            // The selection is cleared first so that only directly pasted elements end up
            // selected.
            SelectedCanvasElements.Clear();

            foreach (SlideElementBase element in items)
            {
                // A media-filled shape is imported instead of added when a media root is set and
                // no file of the same name exists there. Example: a pasted fill whose file "a.mp4"
                // is absent from the root gets imported, and a new rectangle is built once its
                // metadata loads; the pasted element itself is not added.
                if (element is ClosedBezierPath cbp
                    && cbp.Fill is MediaFill { Media.SourceFile: { } file }
                    && !string.IsNullOrEmpty(MediaRoot)
                    && !File.Exists(Path.Combine(MediaRoot, file.Filename)))
                {
                    // Load media if it is a closed bezier path and is a media fill and the media is not already in our library
                    LoadMedia(file.FullPath.ToEnumerable());
                }
                else
                {
                    SelectedSlide.AddElement(element);
                    SelectedCanvasElements.Add(element);
                }
            }
        }

        /// <summary>
        /// The elements are removed from the slide with keepSelection set, and then removed from
        /// the selection here. Derived editors can override the deletion.
        /// </summary>
        protected virtual void OnDeleteElementsCommand(IEnumerable<SlideElementBase> elements)
        {
            SelectedSlide.RemoveElements(elements, keepSelection: true);
            SelectedCanvasElements.RemoveRange(elements);
        }

        private void OnCopyStaticGuidesCommand()
        {
            // Cloned guides are placed on the clipboard.
            ClipboardManager.SetData(SelectedSlide.StaticGuides.Select(g => g.Clone()).ToArray());
        }

        private void OnPasteStaticGuidesCommand()
        {
            // Pasted guides are added to the slide's existing guides.
            var guides = ClipboardManager.GetData<StaticSL[]>();
            SelectedSlide.StaticGuides.AddStaticSLs(guides);
        }

        private void OnRemoveAllGuidelinesCommand()
        {
            // ToArray takes a snapshot because removing guides changes the collection being read.
            SelectedSlide.StaticGuides.RemoveStaticSLs(SelectedSlide.StaticGuides.ToArray());
        }

        /// <summary>
        /// Example: with slides A and B selected and A as SelectedSlide, removing A from the
        /// selection makes B the SelectedSlide. Emptying the selection makes it null. While
        /// ignoring is on, SelectedSlide keeps its value.
        /// </summary>
        private void OnSelectedSlidesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_ignoreSelectionChanges)
            {
                // Make sure selected slide is in the collection
                if (!_selectedSlides.Contains(SelectedSlide))
                {
                    // Otherwise, select the first
                    SelectedSlide = _selectedSlides.FirstOrDefault();
                }
            }

            // Update the ordered selection
            OnPropertyChanged(nameof(SelectedSlides));
        }

        // Called when the user changes slides in the collection
        protected virtual void OnSelectSlideCommand(CustomSlide slide)
        {
            // Uses the full slide list as the range for modifier-based selection.
            SelectSlides(Slides, slide);
        }

        protected void SelectSlides(IEnumerable<CustomSlide> sourceSlides, CustomSlide targetSlide)
        {
            // With Ctrl or Shift held, the helper derives the new set from the slide list, the
            // current selection and the target. Otherwise the target alone is selected. An empty
            // result leaves the selection unchanged.
            ModifierKeys modifier = Keyboard.Modifiers;
            CustomSlide[] toSelect = modifier.AnyFlags(ModifierKeys.Control | ModifierKeys.Shift) ?
                SelectionHelper<CustomSlide>.FindSelectedItems(sourceSlides, _selectedSlides, targetSlide, modifier).ToArray() : new[] { targetSlide };

            if (toSelect.Any())
            {
                SelectSlides(toSelect);
            }
        }

        public void SelectSlide(CustomSlide slide)
        {
            SelectSlides(new[] { slide });
        }

        public void SelectSlides(IEnumerable<CustomSlide> slides)
        {
            // Replaces the whole selection and drops null entries, so SelectSlide(null) leaves an
            // empty selection.
            _selectedSlides.Clear();
            _selectedSlides.AddRange(slides.Where(s => s != null), true);
        }

        protected virtual void OnSelectAllSlidesCommand()
        {
            SelectSlides(Slides);
        }

        protected void DeselectSlides(IEnumerable<CustomSlide> slides)
        {
            // Removing slides can trigger the SelectedSlide fallback in OnSelectedSlidesChanged.
            _selectedSlides.RemoveRange(slides);
        }

        protected void StartIgnoringSelection()
        {
            _ignoreSelectionChanges = true;
        }

        protected void StopIgnoringSelection()
        {
            _ignoreSelectionChanges = false;
        }

        /// <summary>
        /// Turns ignoring off for the action and back on afterwards, so ignoring is on after the
        /// call whatever it was before. If the action throws, ignoring stays off.
        /// </summary>
        protected void AllowSelectionForBlock(Action action)
        {
            StopIgnoringSelection();
            action();
            StartIgnoringSelection();
        }

        private void OnMovePreviousSlideCommand()
        {
            // Index 0 stays on the first slide. Otherwise the slide before the current one is
            // selected, replacing any multi-selection.
            int index = Slides.IndexOf(SelectedSlide);
            CustomSlide next = index == 0 ? Slides.First() : Slides[index - 1];
            SelectSlide(next);
        }

        private void OnMoveNextSlideCommand()
        {
            // The last slide stays selected. Example: with 5 slides, index 4 stays on index 4.
            int index = Slides.IndexOf(SelectedSlide);
            CustomSlide next = index == (Slides.Count() - 1) ? Slides.Last() : Slides[index + 1];
            SelectSlide(next);
        }

        protected virtual void OnDragSlidesCommand(DragDropCommandParameters<CustomSlide, PresentationBase> e)
        {
        }

        /// <summary>
        /// ElementAtOrDefault returns null past either end, e.g. moving backward from the first
        /// slide gives null.
        /// </summary>
        protected static CustomSlide GetSlideAtOffset(IEnumerable<CustomSlide> targetSlides, CustomSlide targetSlide, bool isForward)
            => targetSlides.ElementAtOrDefault(targetSlides.IndexOf(targetSlide) + (isForward ? 1 : -1));

        private void OnUpdateSelectedSlidesCommand(CustomSlide slide)
        {
            // The flag keeps SelectedSlide unchanged while an unselected slide replaces the
            // selection. A slide that is already selected changes nothing.
            _ignoreSelectionChanges = true;

            if (!_selectedSlides.Contains(slide))
            {
                SelectSlide(slide);
            }

            _ignoreSelectionChanges = false;
        }

        protected void InsertSlide(CustomSlide slide, Int32 index)
        {
            // The inserted slide becomes the only selected slide.
            Slides.Insert(index, slide);
            SelectSlide(slide);
        }

        /// <summary>
        /// Rebuilds the offered zooms as the fixed factors plus at most one extra value. The extra
        /// is whichever non-fixed value the list held before, or the current preference zoom.
        /// </summary>
        private void UpdateSortedZoomFactors()
        {
            // extra zoom factor in addition to the _fixedZoomFactors
            var differences = SortedZoomFactors.Except(_fixedZoomFactors).ToArray();
            var extraZoomFactor = differences.FirstOrDefault();

            SortedZoomFactors.Clear();

            var unsortedZoomFactors = new List<double>(_fixedZoomFactors);
            // Only add an extra zoom factor if
            // - zoom is not at a default value using scaled to fit
            // - OR scale to fit is on and there is a difference between our set application zoom factors
            //  the zoom factor input was not pressed
            if (!IsScaleToFitActive)
            {
                // Not scaled to fit. If an extra was shown and the new zoom is a fixed one, the
                // old extra is kept: list had 1.1, the user picks 0.5, so 1.1 stays. Otherwise the
                // current zoom is added: picking 0.6 replaces 1.1 with 0.6.
                if (differences.Any() && _fixedZoomFactors.Contains(Settings.ZoomFactor))
                {
                    unsortedZoomFactors.Add(extraZoomFactor);
                }
                else
                {
                    unsortedZoomFactors.Add(Settings.ZoomFactor);
                }
            }
            else if (differences.Any())
            {
                // While scaled to fit, the current zoom is never added, and only a previously
                // shown extra is kept.
                unsortedZoomFactors.Add(extraZoomFactor);
            }

            // Distinct drops a current zoom that equals a fixed factor, such as 1, before sorting
            // ascending.
            SortedZoomFactors.AddRange(unsortedZoomFactors.Distinct().OrderBy(z => z), true);
        }

        private void OnSlideZoomCommand(Boolean isZoomIn)
        {
            // Steps by 0.1 with a floor of 0.1. Example: 0.25 becomes 0.15, which then drops to
            // 0.1 because it is below 0.2. Zooming in has no upper limit here.
            IsScaleToFitActive = false;

            if (isZoomIn)
            {
                ZoomFactor += 0.1;
            }
            else if (ZoomFactor >= .2)
            {
                ZoomFactor -= 0.1;
            }
            else if (ZoomFactor < .2)
            {
                ZoomFactor = .1;
            }
            // Notify view to fit zoom into current canvas viewport
            RequestCanvasScroll?.Invoke();
        }

        private void OnZoomToActualSizeCommand()
        {
            IsScaleToFitActive = false;
            // Actual size is a zoom factor of 1, with scale-to-fit turned off first.
            ZoomFactor = 1;
            RequestCanvasScroll?.Invoke();
        }

        /// <summary>
        /// Called when the user navigates to a different slide via a shortcut key command
        /// </summary>
        private void OnSelectSlideByIndexCommand(Int32 slideIndex)
        {
            // The shortcut index is one-based and converted to zero-based. GetSlide returns null
            // unless overridden, so nothing is selected by default.
            CustomSlide matchingSlide = GetSlide(slideIndex - 1);
            if (matchingSlide != null)
            {
                SelectSlide(matchingSlide);
            }
        }

        /// <summary>
        /// Returns the slide corresponding to the supplied slide index (zero is the 1st slide)
        /// </summary>
        protected virtual CustomSlide GetSlide(Int32 slideIndex)
        {
            return null;
        }

        private void OnSelectElementCommand(SlideElementBase element)
        {
            // The given element becomes the only selected element.
            SelectedCanvasElements.Clear();
            SelectedCanvasElements.Add(element);
        }

        // Command to toggle all guidelines on and off
        private void OnToggleAllGuidelinesCommand()
        {
            // If all guidelines are enabled, turn them all off, otherwise turn them all on
            var toggle = ShowSlidesGuides && ShowTemplateGuides && ShowRelativeSpacing && ShowRelativeSizing && ShowCenterGuides && ShowEdgeGuides;

            // If every guideline is on, all are turned off; otherwise all are turned on. Example:
            // five of six on, so all six end up on.
            ShowSlidesGuides = !toggle;
            ShowTemplateGuides = !toggle;
            ShowRelativeSpacing = !toggle;
            ShowRelativeSizing = !toggle;
            ShowCenterGuides = !toggle;
            ShowEdgeGuides = !toggle;
        }

        private void OnFitToTextCommand(ClosedBezierPath element)
        {
            element.FitToText();
        }

        private void OnOverlayEditCommand(ClosedBezierPath element)
        {
            // The event records whether the edit came from the menu (no element passed) or the
            // context menu.
            OverlayShownEvent.Publish(element == null ? OverlayShowSource.OverlayShowMenu : OverlayShowSource.OverlayShowContextMenu);

            OverlayEditorVM.Element = element ?? SelectedCanvasElements.FirstOrDefaultOf<ClosedBezierPath>();
        }

        private void ChangeElementZOrder(ZOrderDirection direction)
        {
            // Reorders the selected elements within the full element list of the selected slide.
            ElementOrdonnance.ChangeElementZOrder(SelectedSlide.Elements, SelectedSlideElements, direction);
        }
        #endregion
    }
}
