/*
 * Supplies the name of the active playlist or presentation, chosen by Source. SourceType is shared
 * with the countdown links, so every value except PlaylistName reads the presentation.
 */
namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The name of the presentation or playlist on screen.</summary>
    public class PresentationNameLinkedObject : LinkedTextObjectBase
    {
        private SourceType _source;

        public PresentationNameLinkedObject(SourceType source = SourceType.PresentationName)
        {
            _source = source;
        }

        public override LinkedTextType LinkedTextType => LinkedTextType.PresentationNameText;

        public SourceType Source
        {
            get => _source;
            set => Change(ref _source, value, v => Source = v);
        }

        /// <summary>
        /// The active slide presentation is used first; without one, the parent presentation of the
        /// active slide's source is named.
        /// </summary>
        public override string GetText() =>
            (Source == SourceType.PlaylistName ? Manager?.ActiveLibraryPlaylist?.Name : (Manager?.ActiveSlidePresentation ?? Manager?.ActiveSlide?.Source.ParentPresentation)?.Name) ?? string.Empty;
    }
}
