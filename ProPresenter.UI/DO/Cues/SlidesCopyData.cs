using System;
using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.DO.Cues
{
    /// <summary>Slide cues on the clipboard, copied when they were copied.</summary>
    public class SlidesCopyData : ICloneable, Pro.Common.Components.ICloneable<SlidesCopyData>
    {
        public SlidesCopyData(IEnumerable<SlideCue> slides)
        {
            Slides = slides.ToList();
        }

        public IReadOnlyList<SlideCue> Slides { get; }

        public object Clone()
        {
            return new SlidesCopyData(Slides.Select(c => c.Clone()));
        }

        SlidesCopyData Pro.Common.Components.ICloneable<SlidesCopyData>.Clone() => (SlidesCopyData)Clone();
    }

    public static class SlidesCopyDataExtensions
    {
        /// <summary>The cues as clipboard data: one entry holding copies of them all.</summary>
        public static IEnumerable<SlidesCopyData> GetSlidesData(this IEnumerable<SlideCue> cues)
        {
            return new[] { new SlidesCopyData(cues.Select(c => c.Clone())) };
        }
    }
}
