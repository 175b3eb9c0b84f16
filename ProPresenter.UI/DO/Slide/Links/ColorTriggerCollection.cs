using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Utility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The colour triggers of a time link.</summary>
    public class ColorTriggerCollection : ObservableCollection<ColorTrigger>
    {
        /// <summary>Adds a trigger a minute below the lowest there is (at a minute for the first).</summary>
        public void Add() => Add(new ColorTrigger { Time = Count == 0 ? 60 : System.Math.Max(0, this.Min(t => t.Time) - 60) });

        public void Add(IEnumerable<ColorTrigger> triggers)
        {
            foreach (var trigger in triggers ?? Enumerable.Empty<ColorTrigger>())
            {
                Add(trigger);
            }
        }

        public void Remove(IEnumerable<ColorTrigger> triggers)
        {
            foreach (var trigger in triggers?.ToList() ?? new List<ColorTrigger>())
            {
                base.Remove(trigger);
            }
        }

        /// <summary>The colour of the reached trigger with the lowest time, or null.</summary>
        public ColorValue? ColorAt(double seconds) =>
            this.Where(t => seconds <= t.Time).OrderBy(t => t.Time).Select(t => (ColorValue?)t.Color).FirstOrDefault();
    }
}
