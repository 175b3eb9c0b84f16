/*
 * Holds theme brushes; Active is one instance, created once and shared through the static
 * property.
 */
using System.Windows.Media;

namespace ProPresenter.UI.Theming
{
    /// <summary>The colours of the program's theme.</summary>
    public partial class AppTheme
    {
        public static AppTheme Active { get; } = new AppTheme();

        public Brush ERROR { get; } = new SolidColorBrush(Color.FromRgb(0xE5, 0x39, 0x35));
    }
}
