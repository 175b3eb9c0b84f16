/*
 * Shows one MultiTracks search result as a quick-search preview. Every displayed value is read
 * from ActiveSearchResult, so setting that one property refreshes the whole view. With no result,
 * ShowPreview is false and the texts come back null.
 */
using Pro.Common.Components;
using ProPresenter.DO.MultiTracks;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    /// <summary>The preview of a MultiTracks song: title, artist, key, and what the song comes with.</summary>
    public class MultiTracksPreviewVM : NotifyPropertyChangedBase, IQuickSearchPreviewVM
    {
        private MultiTracksSearchResult _activeSearchResult;

        public MultiTracksPreviewVM(params ISearchCommandVM[] commands)
        {
            CommandVMs = commands;
        }

        public MultiTracksSearchResult ActiveSearchResult
        {
            get => _activeSearchResult;
            // The callback raises change notices for the computed properties, since they have no
            // setters of their own to raise them. A computed property that is not in this list
            // keeps showing its old value in the view.
            set => SetValue(nameof(ActiveSearchResult), ref _activeSearchResult, value, (o, n) =>
            {
                foreach (var name in new[] { nameof(ShowPreview), nameof(Title), nameof(Subtitle1), nameof(MusicalKey), nameof(HasLyrics), nameof(HasChords), nameof(HasAutomation) })
                {
                    OnPropertyChanged(name);
                }
            });
        }

        public bool ShowPreview => ActiveSearchResult != null;
        public string Title => ActiveSearchResult?.Title;
        public string Subtitle1 => ActiveSearchResult?.Artist;
        public string ID => null;
        public string Content => null;
        public string MusicalKey => ActiveSearchResult?.OriginalKey?.ToString();
        public bool HasLyrics => ActiveSearchResult != null;
        public bool HasChords => ActiveSearchResult?.HasChords ?? false;
        public bool HasAutomation => ActiveSearchResult?.HasAutomation ?? false;
        public ISearchCommandVM[] CommandVMs { get; }
    }
}
