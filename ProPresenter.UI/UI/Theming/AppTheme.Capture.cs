/*
 * Adds three record-button brushes to the shared theme, one each for the active, caution and error
 * states.
 */
using System.Windows.Media;

namespace ProPresenter.UI.Theming
{
    public partial class AppTheme
    {
        public SolidColorBrush RECORDBUTTONACTIVE { get; } = new SolidColorBrush(Color.FromRgb(0x2E, 0xB8, 0x4B));

        public SolidColorBrush RECORDBUTTONCAUTION { get; } = new SolidColorBrush(Color.FromRgb(0xF5, 0xA6, 0x23));

        public SolidColorBrush RECORDBUTTONERROR { get; } = new SolidColorBrush(Color.FromRgb(0xE5, 0x39, 0x35));
    }
}
