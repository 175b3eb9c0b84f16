using System;

namespace ProPresenter.Rendering
{
    /// <summary>Renders slide previews at the main window's display scale.</summary>
    public static partial class SlidePreviewRenderer
    {
        private static Func<double> _getCurrentDPI = () => 1.0;

        /// <summary>The main window's display scale (1 at 96 dpi).</summary>
        public static double CurrentDPI => _getCurrentDPI();

        public static void SetGetCurrentDPI(Func<double> getCurrentDPI)
        {
            _getCurrentDPI = getCurrentDPI;
        }
    }
}
