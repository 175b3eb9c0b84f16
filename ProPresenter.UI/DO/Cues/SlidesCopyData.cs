using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.DO.Cues
{
    /// <summary>Slide cues on the clipboard, copied when they were copied.</summary>
    public class SlidesCopyData
    {
        public SlidesCopyData(IEnumerable<SlideCue> slides)
        {
            Slides = slides.ToList();
        }

        public IReadOnlyList<SlideCue> Slides { get; }
    }

    public static class SlidesCopyDataExtensions
    {
        public static SlidesCopyData GetSlidesData(this IEnumerable<SlideCue> cues)
        {
            return new SlidesCopyData(cues.Select(c => c.Clone()));
        }
    }
}
