using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>The layout each stage screen shows.</summary>
    public class StageScreenLayoutMap : IEnumerable<KeyValuePair<ScreenArrangementBase, SlideCue>>
    {
        private readonly List<KeyValuePair<ScreenArrangementBase, SlideCue>> _map = new List<KeyValuePair<ScreenArrangementBase, SlideCue>>();

        public void AssignScreen(ScreenArrangementBase screen, SlideCue layout)
        {
            _map.RemoveAll(p => p.Key.ID == screen.ID);
            _map.Add(new KeyValuePair<ScreenArrangementBase, SlideCue>(screen, layout));
        }

        public IEnumerator<KeyValuePair<ScreenArrangementBase, SlideCue>> GetEnumerator() => _map.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
