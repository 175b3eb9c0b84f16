using Pro.Common.Components;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Bibles
{
    /// <summary>A translation shown on the Bible slides, and the template elements that take its verses and reference.</summary>
    public class BibleTranslation : NotifyPropertyChangedBase
    {
        private string _abbreviation;
        private SlideElementBase _verseElement;
        private SlideElementBase _referenceElement;
        private bool _includeReferenceWithVerse;

        public string Abbreviation
        {
            get => _abbreviation;
            set => SetValue(nameof(Abbreviation), ref _abbreviation, value);
        }

        public SlideElementBase VerseElement
        {
            get => _verseElement;
            set => SetValue(nameof(VerseElement), ref _verseElement, value);
        }

        public SlideElementBase ReferenceElement
        {
            get => _referenceElement;
            set => SetValue(nameof(ReferenceElement), ref _referenceElement, value);
        }

        /// <summary>The reference follows the verses in the verse element.</summary>
        public bool IncludeReferenceWithVerse
        {
            get => _includeReferenceWithVerse;
            set => SetValue(nameof(IncludeReferenceWithVerse), ref _includeReferenceWithVerse, value);
        }
    }
}
