/*
 * Pairs a search result with its lyrics text. The text is set after construction, goes through
 * SetValue, and stays null until set.
 */
using Pro.Common.Components;

namespace ProPresenter.DO.SongSelect
{
    /// <summary>A song's lyrics as SongSelect previews them.</summary>
    public class LyricsPreview : NotifyPropertyChangedBase
    {
        private string _lyrics;

        public LyricsPreview(SongSelectSearchResult result)
        {
            Result = result;
        }

        public SongSelectSearchResult Result { get; }

        public string Lyrics
        {
            get => _lyrics;
            set => SetValue(nameof(Lyrics), ref _lyrics, value);
        }
    }
}
