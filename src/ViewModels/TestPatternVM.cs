/*
 * Backs a test-pattern panel by building seven pattern objects, letting the user pick one, and
 * keeping a preview in PatternImageSource that is redrawn whenever the selection or a pattern
 * modifier changes. Each modifier property copies its new value into the matching pattern object
 * and into the display preferences, so the view-model field, the pattern and the saved setting are
 * updated together. Sending a pattern to output and clearing it go through the CoreManager, whose
 * triggered and cleared events set IsTestPatternActive, which in turn decides whether the clear
 * command can run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Pro.Common.Components;
using Pro.Common.Mathematics;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO.TestPattern;
using ProPresenter.Rendering;
using ProPresenter.UI.ViewModels;
using DscPrefs = ProPresenter.DO.Preferences.Display;

namespace ProPresenter.ViewModels
{
    public class TestPatternVM : NotifyPropertyChangedBase, ITestPatternVM
	{
		#region Private Fields

		/// <summary>
		/// Receives trigger and clear requests from the commands and raises the events that set
		/// IsTestPatternActive.
		/// </summary>
		private readonly CoreManager _manager;

		// Test Patterns
		private readonly BlendGridPattern _blendGridPattern;
		private readonly FocusPattern _focusPattern;
		private readonly ColorBarsPattern _colorBarsPattern;
        private readonly GrayScalePattern _grayScalePattern;
        private readonly BlackColorPattern _blackColorPattern;
        private readonly WhiteColorPattern _whiteColorPattern;
        private readonly CustomColorPattern _customColorPattern;

		// Properties
        private ImageSource _patternImageSource;
        private PatternBase _selectedPattern;
        private bool _isTestPatternActive;

		#endregion

		#region Properties

        /// <summary>
        /// Built once in the constructor; its first entry, the blend grid, is the initial
        /// selection.
        /// </summary>
        public IEnumerable<PatternBase> TestPatterns { get; }

        public PatternBase SelectedPattern
        {
            get => _selectedPattern;
            // The change callback renders the newly selected pattern, so the preview follows the
            // selection.
            set => SetValue(nameof(SelectedPattern), ref _selectedPattern, value,
                           (o,n) => OnUpdateTestPatternSource(n));
        }

        public ImageSource PatternImageSource
        {
            get => _patternImageSource;
            set => SetValue(nameof(PatternImageSource), ref _patternImageSource, value);
        }

        public bool IsTestPatternActive
        {
            get => _isTestPatternActive;
            // Set only by the manager's triggered and cleared event handlers in the constructor;
            // ClearTestPatternCommand can execute only while it is true.
            set => SetValue(nameof(IsTestPatternActive), ref _isTestPatternActive, value);
        }

        // FLAT COLOR PATTERN MODIFIERS
        
        private double _blackLevel = DscPrefs.BlackLevel;
        public double BlackLevel
        {
            get => _blackLevel;
            // Pushes the level into the black pattern, saves it to the display preferences, and
            // redraws the preview from the black pattern itself, whichever pattern is currently
            // selected; the white, custom colour and blend-grid modifiers below follow the same
            // steps with their own pattern.
            set => SetValue(nameof(BlackLevel), ref _blackLevel, value, (o, n) =>
            {
                _blackLevel = n;
                _blackColorPattern.BlackLevel = n;

                DscPrefs.BlackLevel = n;
                OnUpdateTestPatternSource(_blackColorPattern);
            });
        }
        
        private double _whiteLevel = DscPrefs.WhiteLevel;
        public double WhiteLevel
        {
            get => _whiteLevel;
            set => SetValue(nameof(WhiteLevel), ref _whiteLevel, value, (o, n) =>
            {
                _whiteLevel = n;
                _whiteColorPattern.WhiteLevel = n;

                DscPrefs.WhiteLevel= n;
                OnUpdateTestPatternSource(_whiteColorPattern);
            });
        }
        
        private Color _selectedColor = DscPrefs.CustomPatternColor;
        public Color SelectedColor
        {
            get => _selectedColor;
            set => SetValue(nameof(SelectedColor), ref _selectedColor, value, (o, n) =>
            {
                _selectedColor = n;
                _customColorPattern.SelectedColor = n;

                DscPrefs.CustomPatternColor = n;
                OnUpdateTestPatternSource(_customColorPattern);
            });
        }

        // BLEND GRID PATTERN MODIFIERS

        private bool _centerLinesOn = DscPrefs.CenterLinesOn;
        public bool CenterLinesOn
        {
            get => _centerLinesOn;
            set => SetValue(nameof(CenterLinesOn), ref _centerLinesOn, value, (o, n) =>
            {
                _centerLinesOn = n;
                _blendGridPattern.CenterLinesOn = n;

                DscPrefs.CenterLinesOn = n;
                OnUpdateTestPatternSource(_blendGridPattern);
            });
        }
        
        private bool _centerCircleOn = DscPrefs.CenterCircleOn;
        public bool CenterCircleOn
        {
            get => _centerCircleOn;
            set => SetValue(nameof(CenterCircleOn), ref _centerCircleOn, value, (o, n) =>
            {
                _centerCircleOn = n;
                _blendGridPattern.CenterCircleOn = n;

                DscPrefs.CenterCircleOn = n;
                OnUpdateTestPatternSource(_blendGridPattern);
            });
        }
        
        private bool _gridOn = DscPrefs.GridOn;
        public bool GridOn
        {
            get => _gridOn;
            set => SetValue(nameof(GridOn), ref _gridOn, value, (o, n) =>
            {
                _gridOn = n;
                _blendGridPattern.GridOn = n;

                DscPrefs.GridOn = n;
                OnUpdateTestPatternSource(_blendGridPattern);
            });
        }
        
        private double _gridSize = DscPrefs.GridSize;
        public double GridSize
        {
            // The field holds a fraction while the property exposes a percentage: setting 25
            // stores 25 through SetValue, then the callback divides it to 0.25 and overwrites
            // _gridSize, so the getter returns 25 again.
            get => _gridSize * 100d;
            set => SetValue(nameof(GridSize), ref _gridSize, value, (o, n) =>
            {
                n /= 100d;
                _gridSize = n;
                // The pattern and the preferences receive the fraction, not the percentage.
                _blendGridPattern.GridSize = n;

                DscPrefs.GridSize = n;
                OnUpdateTestPatternSource(_blendGridPattern);
            });
        }

        private bool _invertColors = DscPrefs.InvertColors;
        public bool InvertColors
        {
            get => _invertColors;
            set => SetValue(nameof(InvertColors), ref _invertColors, value, (o, n) =>
            {
                _invertColors = n;
                _blendGridPattern.InvertColors = n;

                DscPrefs.InvertColors = n;
                OnUpdateTestPatternSource(_blendGridPattern);
            });
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read creates a new RelayCommand; it can run only when a pattern is selected and
        /// passes the current selection to the manager.
        /// </summary>
        public ICommand TriggerTestPatternCommand =>
			new RelayCommand(() => _manager.TriggerTestPattern(SelectedPattern), () => SelectedPattern != null);

		/// <summary>
		/// Enabled only while the manager reports an active test pattern.
		/// </summary>
		public ICommand ClearTestPatternCommand =>
			new RelayCommand(() => _manager.ClearTestPattern(), () => IsTestPatternActive);

        #endregion

        public TestPatternVM(CoreManager manager)
		{
			_manager = manager;
			// These handlers give the manager's events a reference to this view model for as long
			// as they stay attached.
			_manager.TestPatternTriggered += () => IsTestPatternActive = true;
			_manager.TestPatternCleared += () => IsTestPatternActive = false;

            // INIT TEST PATTERN OBJECTS
            _blendGridPattern = new BlendGridPattern(_centerCircleOn, _centerLinesOn, _gridOn, _gridSize, _invertColors);
			_focusPattern = new FocusPattern();
			_colorBarsPattern = new ColorBarsPattern();
            _grayScalePattern = new GrayScalePattern();
            // The field values passed here were already read from the display preferences by the
            // field initializers, which run before this constructor body, so each pattern starts
            // from the saved settings.
            _blackColorPattern = new BlackColorPattern(_blackLevel);
            _whiteColorPattern = new WhiteColorPattern(_whiteLevel);
            _customColorPattern = new CustomColorPattern(_selectedColor);

            // PROPERTIES
            TestPatterns = new PatternBase[]
			{
				_blendGridPattern,
				_focusPattern,
                _colorBarsPattern,
                _grayScalePattern,
                _blackColorPattern,
                _whiteColorPattern,
                _customColorPattern
            };
            // Assigning through the property rather than the field runs the setter and its change
            // callback, so the blend grid preview is drawn from the start.
            SelectedPattern = TestPatterns.First();
        }

        private void OnUpdateTestPatternSource(PatternBase pattern)
        {
            // Renders at a fixed nominal size rather than any real screen size; a new DrawingImage
            // is assigned on each update so the bound image changes.
            var src = TestPatternRenderer.DrawTestPatternSource(pattern, NominalScreenSize);
            PatternImageSource = new DrawingImage(src.Drawing);
        }

        /// <summary>
        /// Static, so every instance renders previews at the same 1920 by 1080 size.
        /// </summary>
        private static readonly Vector2<int> NominalScreenSize = new Vector2<int>(1920, 1080);
	}
}
