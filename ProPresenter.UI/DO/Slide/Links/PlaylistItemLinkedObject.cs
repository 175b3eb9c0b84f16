/*
 * Supplies the name of the current, next or previous playlist item, read from the controller on
 * each GetText call. ShowArrangement adds the active arrangement's name when the item is a
 * document cue.
 */
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The name of a playlist item around the one on screen.</summary>
    public class PlaylistItemLinkedObject : LinkedTextObjectBase
    {
        private PlaylistItemSource _playlistItemSource;
        private bool _showArrangement;

        public override LinkedTextType LinkedTextType => LinkedTextType.PlaylistItemText;

        public PlaylistItemSource PlaylistItemSource
        {
            get => _playlistItemSource;
            set => Change(ref _playlistItemSource, value, v => PlaylistItemSource = v);
        }

        public bool ShowArrangement
        {
            get => _showArrangement;
            set => Change(ref _showArrangement, value, v => ShowArrangement = v);
        }

        /// <summary>The item's name, with its arrangement's in brackets when so set.</summary>
        public override string GetText()
        {
            // Current, the default value, reads the active playlist item; Next and Previous read
            // the controller's next and previous presentation.
            var item = PlaylistItemSource == PlaylistItemSource.Next ? Manager?.NextPresentation : PlaylistItemSource == PlaylistItemSource.Previous ? Manager?.PreviousPresentation : Manager?.ActivePlaylistItem;
            var arrangement = ShowArrangement ? (item as IDocumentCue)?.DocumentAction?.ActiveArrangement?.Name : null;
            // Example: item "Sunday" with arrangement "Short" gives "Sunday (Short)". An empty
            // arrangement name falls back to the bare name, and a null item gives the empty
            // string.
            return string.IsNullOrEmpty(arrangement) ? item?.Name ?? string.Empty : $"{item.Name} ({arrangement})";
        }
    }
}
