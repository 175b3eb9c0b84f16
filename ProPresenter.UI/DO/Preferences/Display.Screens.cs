/*
 * Instance properties hold the stored test-pattern values. The static wrappers read them from the
 * shared Settings and route each write through Update, which applies it and then rewrites the
 * settings file even when the value is unchanged. Setting the instance properties directly saves
 * nothing.
 */
using System.Windows.Media;

namespace ProPresenter.DO.Preferences
{
    /// <summary>The test patterns' settings, read and set as Display.X (saved with the display settings).</summary>
    public partial class Display
    {
        /// <summary>
        /// Black starts at 0 and white at 1.0; no range is enforced on either.
        /// </summary>
        public double TestPatternBlackLevel { get; set; }

        public double TestPatternWhiteLevel { get; set; } = 1.0;

        /// <summary>The custom pattern's colour as #AARRGGBB.</summary>
        public string TestPatternCustomColor { get; set; } = "#FF0000FF";

        public bool TestPatternCenterLinesOn { get; set; } = true;

        public bool TestPatternCenterCircleOn { get; set; } = true;

        public bool TestPatternGridOn { get; set; } = true;

        /// <summary>The grid's cell size as a share of the screen width.</summary>
        public double TestPatternGridSize { get; set; } = 0.1;

        public bool TestPatternInvertColors { get; set; }

        public static double BlackLevel
        {
            get => Settings.TestPatternBlackLevel;
            set => Update(() => Settings.TestPatternBlackLevel = value);
        }

        public static double WhiteLevel
        {
            get => Settings.TestPatternWhiteLevel;
            set => Update(() => Settings.TestPatternWhiteLevel = value);
        }

        public static Color CustomPatternColor
        {
            // Parses the stored string on every read; an unparsable string makes ConvertFromString
            // throw.
            get => (Color)ColorConverter.ConvertFromString(Settings.TestPatternCustomColor);
            // Color.ToString normally gives the #AARRGGBB form, so the value round-trips through
            // the getter.
            set => Update(() => Settings.TestPatternCustomColor = value.ToString());
        }

        public static bool CenterLinesOn
        {
            get => Settings.TestPatternCenterLinesOn;
            set => Update(() => Settings.TestPatternCenterLinesOn = value);
        }

        public static bool CenterCircleOn
        {
            get => Settings.TestPatternCenterCircleOn;
            set => Update(() => Settings.TestPatternCenterCircleOn = value);
        }

        public static bool GridOn
        {
            get => Settings.TestPatternGridOn;
            set => Update(() => Settings.TestPatternGridOn = value);
        }

        public static double GridSize
        {
            get => Settings.TestPatternGridSize;
            set => Update(() => Settings.TestPatternGridSize = value);
        }

        public static bool InvertColors
        {
            get => Settings.TestPatternInvertColors;
            set => Update(() => Settings.TestPatternInvertColors = value);
        }

        /// <summary>
        /// Applies the change first and then saves, so the file holds the new value; every static
        /// setter costs a full file write.
        /// </summary>
        private static void Update(System.Action change)
        {
            change();
            Settings.UpdateSettingsFile();
        }
    }
}
