/*
 * Holds the chord colour preference for chord chart elements; its setter only records the change
 * through SetValue and does not write the settings file.
 */
using Pro.Common.Utility;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private ColorValue _multiTracksChordNotationTextColor = new ColorValue(255, 255, 214, 0);

        /// <summary>The colour of chords in chord chart elements.</summary>
        public ColorValue MultiTracksChordNotationTextColor
        {
            get => _multiTracksChordNotationTextColor;
            set => SetValue(ref _multiTracksChordNotationTextColor, value, nameof(MultiTracksChordNotationTextColor));
        }
    }
}
