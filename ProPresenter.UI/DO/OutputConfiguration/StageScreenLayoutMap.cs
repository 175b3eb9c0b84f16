using System;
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
            Changed?.Invoke();
        }

        public IEnumerator<KeyValuePair<ScreenArrangementBase, SlideCue>> GetEnumerator() => _map.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Raised after a screen's layout was set or its entry removed.</summary>
        public event Action Changed;

        /// <summary>Forgets the screen (it was removed from the stage screens).</summary>
        public void RemoveEntry(ScreenArrangementBase screen)
        {
            if (_map.RemoveAll(p => p.Key.ID == screen.ID) > 0)
            {
                Changed?.Invoke();
            }
        }
    }
}
