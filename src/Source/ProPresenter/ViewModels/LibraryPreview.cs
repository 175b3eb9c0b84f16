/*
 * Backs the quick-search preview for a library presentation. The selected PresentationBase
 * supplies the title, the artist, a CCLI label, availability and a plain-text lyric body built
 * from its active or default arrangement. Setting SelectedPresentation raises every derived
 * property and moves the RaiseLinkedValues subscriptions from the old presentation and its
 * CCLIInfo to the new one. Later edits then reach the view through the property links registered
 * in the constructor. Preview type and row capacity come from app preferences at construction and
 * are written back on each change, and authorization retries go to the injected search service.
 */
using Pro.Common.Components;
using ProPresenter.UI.ViewModels;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.MultiTracks;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.PanelViewSettings;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom;
using Pro.Localization;
using Pro.UI.Components;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Pro.Common.Collections;
using Pro.Common.Utility;

namespace ProPresenter.ViewModels
{
    public class LibraryPreviewVM : LinkedNotifyPropertyChangedBase, IQuickSearchPreviewVM
    {
        public IEnumerable<QuickSearchPreviewType> AvailablePreviews { get; }
        
        public QuickSearchPreviewType SelectedPreview
        {
            get => _selectedPreview;
            // The (old, new) callback writes the new choice into app preferences, and the
            // constructor reads that setting back to seed the field.
            set => this.SetValue(nameof(SelectedPreview), ref _selectedPreview, value, (o, n) => DO.Preferences.App.Settings.SelectedLibrarySearchPreview = n);
        }
        private QuickSearchPreviewType _selectedPreview;
        
        public ThumbnailViewSettings ThumbnailSettings { get; }

        public int RowCapacity
        {
            get => _rowCapacity;
            // Persisted the same way as SelectedPreview, so the next instance starts with the last
            // capacity chosen.
            set => this.SetValue(nameof(RowCapacity), ref _rowCapacity, value, (o, n) => DO.Preferences.App.Settings.LibrarySearchPreviewRowCapacity = n);
        }
        private int _rowCapacity;

        public PresentationBase SelectedPresentation
        {
            get => _selectedPresentation;
            // OnSelectedPresentationChanged receives both the old and the new value, so it can
            // move event subscriptions from one to the other.
            set => this.SetValue(nameof(SelectedPresentation), ref _selectedPresentation, value, OnSelectedPresentationChanged);
        }
        private PresentationBase _selectedPresentation;

        /// <summary>
        /// Uses the default arrangement when none is active, and is null when nothing is selected.
        /// </summary>
        private Arrangement ActiveArrangement => SelectedPresentation?.ActiveArrangement ?? SelectedPresentation?.DefaultArrangement;

        public bool ShowPreview => SelectedPresentation != null;

        public string Title
        {
            get
            {
                // With presentation "Song" and arrangement "Short", the title is "Song - [ Short
                // ]". With a missing or unnamed arrangement, only the presentation name is
                // returned.
                if (!string.IsNullOrEmpty(ActiveArrangement?.Name))
                {
                    return $"{SelectedPresentation?.Name} - [ {ActiveArrangement?.Name} ]";
                }
                else
                {
                    return SelectedPresentation?.Name;
                }
            }
        }

        /// <summary>
        /// Expects CCLIInfo to be non-null whenever a presentation is set, because it is
        /// dereferenced without a null check.
        /// </summary>
        public string Subtitle1 => SelectedPresentation?.CCLIInfo.Artist;

        public string Subtitle2 => null;

        public string ID
        {
            get
            {
                var number = SelectedPresentation?.CCLIInfo.SongNumber;
                // A missing or whitespace-only song number gives null, so no label appears.
                // Otherwise the number is inserted into the localized label.
                return string.IsNullOrWhiteSpace(number) ? null : LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_CCLI_label", number);
            }
        }

        /// <summary>
        /// Built anew on each read rather than cached, so bindings pick up new text only when
        /// Content is raised.
        /// </summary>
        public string Content => ParseContent();

        public BitmapSource Image => null;

        public ISearchCommandVM[] CommandVMs { get; }

        /// <summary>
        /// With nothing selected, the preview counts as available.
        /// </summary>
        public bool IsAvailable => SelectedPresentation?.IsAvailable ?? true;

        public ICommand<PresentationBase> OpenWebsiteCommand => new RelayCommand<PresentationBase>(p => ProcessHelper.StartProcess("https://multitracks.com"));

        /// <summary>
        /// The parameter is cast with as, so a presentation of any other type reaches the service
        /// as null.
        /// </summary>
        public ICommand<PresentationBase> RetryAuthorizationCommand => new RelayCommand<PresentationBase>(p => OnRetryMultiTracksAuthorization(p as MultiTracksPresentation));

        public string MusicalKey => null;

        public bool HasLyrics => false;

        public bool HasChords => false;

        public bool HasAutomation => false;

        private CoreManager _manager;

        private MultiTracksSearchService _multiTracksSearchService;

        public LibraryPreviewVM(MultiTracksSearchService multiTracksSearchService, params ISearchCommandVM[] commands)
        {
            AvailablePreviews = new[]
            {
                QuickSearchPreviewType.Original,
                QuickSearchPreviewType.Content
            };
            
            ThumbnailSettings = new ThumbnailViewSettings(false, false, default) {ShowScrimItems = false};

            CommandVMs = commands;

            // The fields are set directly instead of through the setters, so loading preferences
            // neither writes them back nor raises notifications.
            _selectedPreview = DO.Preferences.App.Settings.SelectedLibrarySearchPreview;
            _rowCapacity = DO.Preferences.App.Settings.LibrarySearchPreviewRowCapacity;

            _multiTracksSearchService = multiTracksSearchService;

            // Each pair maps a property name raised by the subscribed presentation or CCLIInfo to
            // the view property that RaiseLinkedValues re-raises. For example, a SongNumber change
            // refreshes ID.
            this.LinkProperties(new[] { nameof(Title), nameof(ActiveArrangement) }, nameof(Title));
            this.LinkProperties("Artist", nameof(Subtitle1));
            this.LinkProperties("SongNumber", nameof(ID));
            this.LinkProperties("IsAvailable", "IsAvailable");
        }

        public void AssignManager(CoreManager manager)
        {
            _manager = manager;
        }

        private void OnSelectedPresentationChanged(PresentationBase oldValue, PresentationBase newValue)
        {
            // All derived properties are raised for the new selection, including Content, which
            // has no link of its own.
            OnPropertyChanged(nameof(ShowPreview));
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(Subtitle1));
            OnPropertyChanged(nameof(ID));
            OnPropertyChanged(nameof(Content));
            OnPropertyChanged(nameof(IsAvailable));

            // Unhooking the old presentation stops its later edits from refreshing this preview.
            // The new presentation and its CCLIInfo are hooked so that their edits flow through
            // the links.
            if (oldValue != null)
            {
                oldValue.PropertyChanged -= RaiseLinkedValues;
                oldValue.CCLIInfo.PropertyChanged -= RaiseLinkedValues;
            }
            if (newValue != null)
            {
                newValue.PropertyChanged += RaiseLinkedValues;
                newValue.CCLIInfo.PropertyChanged += RaiseLinkedValues;
            }
        }

        private string ParseContent()
        {
            // Each arrangement group becomes one block of its custom slides' texts, and blocks
            // with no text are dropped. For example, groups with slides ["A","B"] and [" "] give
            // "A\r\nB".
            if (SelectedPresentation != null)
            {
                // Just concatenate non-empty texts together.
                return string.Join("\r\n\r\n", ActiveArrangement
                    .Select(g => ParseContent(g.Cues.Select(c => c.SlideAction.Slide).OfType<CustomSlide>()))
                    .Where(IsValid));
            }

            // Returns an empty string rather than null when nothing is selected.
            return string.Empty;
        }

        private static string ParseContent(IEnumerable<CustomSlide> slides)
        {
            // Trimming comes first, so slides holding only whitespace are then removed by IsValid.
            string text(CustomSlide s) => s.GetText().Trim();

            return string.Join("\r\n", slides.Select(text).Where(IsValid));
        }

        private static bool IsValid(string s) => !string.IsNullOrWhiteSpace(s);

        private void OnRetryMultiTracksAuthorization(MultiTracksPresentation presentation)
        {
            _multiTracksSearchService.RetryAuthorization(presentation);
        }
    }
}
