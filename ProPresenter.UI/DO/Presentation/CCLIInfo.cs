/*
 * Holds a song's CCLI artist and song number as strings, each set through the base's SetValue
 * under its property's name.
 */
using Pro.Common.Components;

namespace ProPresenter.DO.Presentation
{
    /// <summary>The song's CCLI details.</summary>
    public class CCLIInfo : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Both start null, not empty, until they are set or read from a file.
        /// </summary>
        private string _artist;
        private string _songNumber;

        public string Artist
        {
            get => _artist;
            set => SetValue(ref _artist, value, nameof(Artist));
        }

        public string SongNumber
        {
            get => _songNumber;
            set => SetValue(ref _songNumber, value, nameof(SongNumber));
        }
    }
}
