/*
 * Fills the screen with one WPF Color; SelectedColor can be changed later and raises no
 * notification.
 */
using System.Windows.Media;

namespace ProPresenter.DO.TestPattern
{
    /// <summary>The whole screen in one chosen colour.</summary>
    public class CustomColorPattern : PatternBase
    {
        public CustomColorPattern(Color selectedColor)
        {
            SelectedColor = selectedColor;
        }

        public override string NameKey => "TEST_PATTERN_CUSTOM_COLOR";

        public Color SelectedColor { get; set; }
    }
}
