/*
 * Each scalar setter goes through Save. Save lets SetValue store the value and calls SaveIfCurrent
 * only when SetValue reports a change. The checkerboard map instead saves on every
 * CollectionChanged event. SaveIfCurrent writes the file only when this instance is the shared
 * Settings, so instances built by Load or elsewhere never write.
 */
using System.Runtime.CompilerServices;
using Pro.Common.Collections;
using Pro.Common.Utility;

namespace ProPresenter.DO.Preferences
{
    /// <summary>The slide editor's guides, grid, ruler, zoom and view options; each change is saved at once.</summary>
    public partial class EditorPreferences
    {
        private double _zoomFactor = 1.0;
        private ColorValue _slideGuidelineColor = new ColorValue(255, 0, 160, 255);
        private ColorValue _templateGuidelineColor = new ColorValue(255, 255, 140, 0);
        private ColorValue _alignmentGuidelineColor = new ColorValue(255, 255, 0, 200);
        private ColorValue _canvasGridColor = new ColorValue(80, 255, 255, 255);
        private ColorValue _slideNoteBackground = new ColorValue(255, 255, 255, 255);
        private bool _showSlideNotesRuler;
        private bool _showCanvasGrid;
        private bool _scaleToFit = true;
        private bool _showSlideGuidelines = true;
        private bool _showTemplateGuidelines = true;
        private bool _showRelativeSpacingGuidelines = true;
        private bool _showRelativeSizingGuidelines = true;
        private bool _showCenterAlignmentGuidelines = true;
        private bool _showEdgeAlignmentGuidelines = true;
        private bool _showRuler;
        private double _canvasGridSpacing = 50.0;
        private int _canvasGridSubdivisions = 4;
        /// <summary>
        /// Never null after construction: the constructor assigns it and the setter replaces null
        /// with an empty dictionary.
        /// </summary>
        private ObservableDictionary<EditMode, bool> _showCheckerboard;

        /// <summary>
        /// Goes through the setter rather than the field so the CollectionChanged handler is
        /// attached from the start.
        /// </summary>
        public EditorPreferences()
        {
            ShowCheckerboard = new ObservableDictionary<EditMode, bool>();
        }

        public double ZoomFactor { get => _zoomFactor; set => Save(ref _zoomFactor, value); }
        public ColorValue SlideGuidelineColor { get => _slideGuidelineColor; set => Save(ref _slideGuidelineColor, value); }
        public ColorValue TemplateGuidelineColor { get => _templateGuidelineColor; set => Save(ref _templateGuidelineColor, value); }
        public ColorValue AlignmentGuidelineColor { get => _alignmentGuidelineColor; set => Save(ref _alignmentGuidelineColor, value); }
        public ColorValue CanvasGridColor { get => _canvasGridColor; set => Save(ref _canvasGridColor, value); }
        public ColorValue SlideNoteBackground { get => _slideNoteBackground; set => Save(ref _slideNoteBackground, value); }
        public bool ShowSlideNotesRuler { get => _showSlideNotesRuler; set => Save(ref _showSlideNotesRuler, value); }
        public bool ShowCanvasGrid { get => _showCanvasGrid; set => Save(ref _showCanvasGrid, value); }
        public bool ScaleToFit { get => _scaleToFit; set => Save(ref _scaleToFit, value); }
        public bool ShowSlideGuidelines { get => _showSlideGuidelines; set => Save(ref _showSlideGuidelines, value); }
        public bool ShowTemplateGuidelines { get => _showTemplateGuidelines; set => Save(ref _showTemplateGuidelines, value); }
        public bool ShowRelativeSpacingGuidelines { get => _showRelativeSpacingGuidelines; set => Save(ref _showRelativeSpacingGuidelines, value); }
        public bool ShowRelativeSizingGuidelines { get => _showRelativeSizingGuidelines; set => Save(ref _showRelativeSizingGuidelines, value); }
        public bool ShowCenterAlignmentGuidelines { get => _showCenterAlignmentGuidelines; set => Save(ref _showCenterAlignmentGuidelines, value); }
        public bool ShowEdgeAlignmentGuidelines { get => _showEdgeAlignmentGuidelines; set => Save(ref _showEdgeAlignmentGuidelines, value); }
        public bool ShowRuler { get => _showRuler; set => Save(ref _showRuler, value); }
        public double CanvasGridSpacing { get => _canvasGridSpacing; set => Save(ref _canvasGridSpacing, value); }
        public int CanvasGridSubdivisions { get => _canvasGridSubdivisions; set => Save(ref _canvasGridSubdivisions, value); }

        /// <summary>Per edit mode, whether the canvas shows transparency as a checkerboard.</summary>
        public ObservableDictionary<EditMode, bool> ShowCheckerboard
        {
            get => _showCheckerboard;
            set
            {
                // Null becomes an empty dictionary, so later reads and handler wiring need no null
                // check.
                _showCheckerboard = value ?? new ObservableDictionary<EditMode, bool>();
                // Any add, remove or replace in the map triggers SaveIfCurrent; unlike Save, there
                // is no changed-value check.
                _showCheckerboard.CollectionChanged += (s, e) => SaveIfCurrent();
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so ZoomFactor's setter passes
        /// "ZoomFactor" without spelling it out; if SetValue reports no change, nothing is saved.
        /// </summary>
        private void Save<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (SetValue(ref field, value, propertyName))
            {
                SaveIfCurrent();
            }
        }

        /// <summary>
        /// Shared by Save and the checkerboard handler; the ReferenceEquals test stops any instance
        /// other than the static Settings from writing, including the one Load is still building.
        /// </summary>
        private void SaveIfCurrent()
        {
            if (ReferenceEquals(this, Settings))
            {
                UpdateSettingsFile();
            }
        }
    }
}
