using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Label;

namespace ProPresenter.DO.Presentation
{
    public static class PresentationHelper
    {
        /// <summary>The cues as clipboard data.</summary>
        public static IEnumerable<SlidesCopyData> GetSlidesData(IEnumerable<SlideCue> cues) => cues.GetSlidesData();

        /// <summary>Adds a group named by the label at the end of the groups; returns it.</summary>
        public static CueGroup AddArrangementGroup(this ObservableCollection<CueGroup> groups, GroupLabel label)
        {
            var group = new CueGroup { Name = label.Text };
            groups.Add(group);
            return group;
        }

        public static void AddCues(this ObservableCollection<SlideCue> cues, IEnumerable<SlideCue> items)
        {
            foreach (var cue in items)
            {
                cues.Add(cue);
            }
        }

        /// <summary>Copies of the cues, with IDs of their own.</summary>
        public static IEnumerable<SlideCue> CloneItems(this IEnumerable<SlideCue> cues) => cues.Select(c => c.Clone()).ToList();

        /// <summary>The copy data of the arranged cues' slides, in the given order.</summary>
        public static IEnumerable<SlidesCopyData> GetSlidesData(IEnumerable<Arrangements.ArrangedCue> cues, Arrangements.Arrangement arrangement) => GetSlidesData(cues.Select(c => c.Source).Distinct());

        /// <summary>Where the active slide is in the arrangement after the items moved.</summary>
        public static int FindSlideNewIndex(Arrangements.Arrangement arrangement, Arrangements.ArrangedCue[] items, Arrangements.ArrangedCue active, Arrangements.ArrangedCue target, bool droppedBefore)
        {
            var cues = arrangement.ArrangedCues.ToList();
            return System.Math.Max(0, cues.FindIndex(c => c.Source == active.Source));
        }
    }
}
