/*
 * Supplies a position such as "3/12" for the active slide among the active item's slides, or for
 * its group among the distinct groups of those slides.
 */
using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The number of the slide on screen, counted as its type says.</summary>
    public class SlideCountTextLinkedObject : LinkedTextObjectBase
    {
        private SlideCountType _slideCountType;

        public SlideCountTextLinkedObject(SlideCountType slideCountType = SlideCountType.WorshipSlide)
        {
            _slideCountType = slideCountType;
        }

        public override LinkedTextType LinkedTextType => LinkedTextType.SlideCountText;

        public SlideCountType SlideCountType
        {
            get => _slideCountType;
            set => Change(ref _slideCountType, value, v => SlideCountType = v);
        }

        /// <summary>"n/count": the slide's place among the item's slides, or its group's among their groups.</summary>
        public override string GetText()
        {
            // A null controller leaves an empty list, so the lambda below, which dereferences
            // Manager, never runs.
            var slides = Manager?.ActiveItemSlides ?? new List<ArrangedCue>();
            var index = slides.FindIndex(c => c.Source == Manager.ActiveSlide?.Source);
            if (index < 0)
            {
                return string.Empty;
            }
            // Groups are counted in order of first appearance. Example: groups A, A, B, A, C with
            // the slide fourth gives "1/3" by Group and "4/5" otherwise; WorshipSlide and Slide
            // count the same way.
            var groups = slides.Select(c => c.Group).Distinct().ToList();
            return SlideCountType == SlideCountType.Group ? $"{groups.IndexOf(slides[index].Group) + 1}/{groups.Count}" : $"{index + 1}/{slides.Count}";
        }
    }
}
