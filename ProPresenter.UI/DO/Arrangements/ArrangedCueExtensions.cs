using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Arrangements
{
    public static class ArrangedCueExtensions
    {
        /// <summary>Removes from the selection the arranged cues of these slides.</summary>
        public static void RemoveRange(this ICollection<ArrangedCue> selection, IEnumerable<SlideCue> slides)
        {
            var removed = slides.ToList();
            selection.Where(a => removed.Contains(a.Source)).ToList().ForEach(a => selection.Remove(a));
        }
    }
}
