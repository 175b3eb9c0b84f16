/*
 * Shows a SongSelect search result in the quick-search preview panel: its title, authors, CCLI
 * number and lyrics, taken from the current LyricsPreview. The album art, key and feature-flag
 * members are fixed to empty or false. Assigning Preview moves the property-change subscription to
 * the new preview and raises every derived text property, so lyrics that load later still reach
 * Content.
 */
using Pro.Common.Components;
using Pro.Localization;
using Pro.UI.Commands;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.SongSelect;
using ProPresenter.UI.ViewModels;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ProPresenter.ViewModels
{
    public class SongSelectPreviewVM : LinkedNotifyPropertyChangedBase, IQuickSearchPreviewVM
    {
        private LyricsPreview _preview;

        public IEnumerable<QuickSearchPreviewType> AvailablePreviews { get; } = new[] { QuickSearchPreviewType.Song };
        /// <summary>
        /// There is a single preview type, so writes are ignored.
        /// </summary>
        public QuickSearchPreviewType SelectedPreview { get => QuickSearchPreviewType.Song; set { } }
        public LyricsPreview Preview
        {
            get => _preview;
            set => SetValue(nameof(Preview), ref _preview, value, OnPreviewChanged);
        }
        public bool ShowPreview => Preview != null;
        public string Title => Preview?.Result.Title;
        public string Subtitle1 => Preview?.Result.Authors;
        public string Subtitle2 => null;
        /// <summary>
        /// A song number of 12345 becomes the localized CCLI label formatted with 12345; a missing
        /// number gives null.
        /// </summary>
        public string ID => Preview?.Result.SongNumber is int id ? LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_CCLI_label", id) : null;
        public string Content => Preview?.Lyrics;
        public BitmapSource Image => null;
        public ISearchCommandVM[] CommandVMs { get; }
        public ProPresenter.DO.Presentation.PresentationBase SelectedPresentation => null;
        public bool IsAvailable => true;
        public ICommand<ProPresenter.DO.Presentation.PresentationBase> OpenWebsiteCommand => null;
        public ICommand<ProPresenter.DO.Presentation.PresentationBase> RetryAuthorizationCommand => null;

        public string MusicalKey => null;
        public bool HasLyrics => false;
        public bool HasChords => false;
        public bool HasAutomation => false;

        public SongSelectPreviewVM(params ISearchCommandVM[] commands)
        {
            CommandVMs = commands;

            // A Lyrics change raised by the subscribed preview is passed on as a Content change.
            this.LinkProperties(nameof(LyricsPreview.Lyrics), nameof(Content));
        }

        private void OnPreviewChanged(LyricsPreview oldValue, LyricsPreview newValue)
        {
            if (oldValue != null)
            {
                // Unsubscribing keeps a replaced preview's lyrics updates from reaching this view
                // model.
                oldValue.PropertyChanged -= RaiseLinkedValues;
            }

            if (newValue != null)
            {
                newValue.PropertyChanged += RaiseLinkedValues;
            }

            OnPropertyChanged(nameof(ShowPreview));
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(Subtitle1));
            OnPropertyChanged(nameof(ID));
            OnPropertyChanged(nameof(Content));
        }
    }
}
