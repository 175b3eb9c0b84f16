using System.Linq;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>Triggers the next enabled slide of the item on screen; past its last, the first of the next presentation.</summary>
        public void TriggerNextSlide() => TriggerAdjacentSlide(1);

        /// <summary>Triggers the previous enabled slide; before the first, the last of the previous presentation.</summary>
        public void TriggerPreviousSlide() => TriggerAdjacentSlide(-1);

        private void TriggerAdjacentSlide(int step)
        {
            var item = _manager.ActiveSlideParent as IDocumentCue ?? _manager.ActivePlaylistItem as IDocumentCue;
            var cues = item?.DocumentAction?.ActiveArrangement?.ArrangedCues.Where(c => c.Source.IsEnabled).ToList();
            if (cues == null)
            {
                return;
            }
            var index = cues.IndexOf(_manager.ActiveSlide);
            var next = index < 0 ? (step > 0 ? cues.FirstOrDefault() : null) : cues.ElementAtOrDefault(index + step);
            if (next == null && index >= 0)
            {
                _manager.ActivePlaylistItem = (ProPresenterCue)item;
                item = (step > 0 ? _manager.NextPresentation : _manager.PreviousPresentation) as IDocumentCue;
                var other = item?.DocumentAction?.ActiveArrangement?.ArrangedCues.Where(c => c.Source.IsEnabled).ToList();
                next = step > 0 ? other?.FirstOrDefault() : other?.LastOrDefault();
                if (next == null)
                {
                    return;
                }
                _manager.ActivePlaylistItem = (ProPresenterCue)item;
            }
            if (next == null)
            {
                return;
            }
            _manager.ActiveSlideParent = (ProPresenterCue)item;
            TriggerSlide(next, new SlideTriggerOptions(false, false, item.DocumentAction.Presentation), 0);
        }

        /// <summary>The item whose slides hold the slide: the one on screen, the active one, else another of the playlist; null when none does.</summary>
        private ProPresenterCue ItemOf(ArrangedCue slide)
        {
            var items = new[] { _manager.ActiveSlideParent, _manager.ActivePlaylistItem }.Concat(_manager.ActiveLibraryPlaylist ?? Enumerable.Empty<ProPresenterCue>());
            return items.FirstOrDefault(i => (i as IDocumentCue)?.DocumentAction?.ActiveArrangement?.ArrangedCues.Contains(slide) == true);
        }
    }
}
