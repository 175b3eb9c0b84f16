using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Collections.Notifying;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Arrangements
{
    /// <summary>The order in which a presentation's cues play: here its groups one after another.</summary>
    public class Arrangement : IEnumerable<CueGroup>
    {
        private readonly ObservableCollection<ArrangedCue> _arrangedCues = new ObservableCollection<ArrangedCue>();

        public Arrangement()
        {
            ArrangedCues = _arrangedCues.AsImmutable();
        }

        public ImmutableObservableCollection<ArrangedCue> ArrangedCues { get; }

        /// <summary>Lays the groups' cues out again, keeping the arranged cues that stay.</summary>
        public void Rebuild(IEnumerable<CueGroup> groups)
        {
            _groups = groups.ToList();
            var old = _arrangedCues.ToList();
            var arranged = groups.SelectMany(g => g.Cues.Select(c => old.FirstOrDefault(a => a.Source == c && a.Group == g) ?? new ArrangedCue(c, g))).ToList();
            if (arranged.SequenceEqual(old))
            {
                return;
            }
            _arrangedCues.Clear();
            arranged.ForEach(_arrangedCues.Add);
        }

        /// <summary>Whether this is the presentation's own order of its groups (the only one here).</summary>
        public bool IsMaster { get; set; } = true;
    
        private List<CueGroup> _groups = new List<CueGroup>();

        public string Name { get; set; }

        /// <summary>Its groups, in order.</summary>
        public IEnumerator<CueGroup> GetEnumerator() => _groups.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
