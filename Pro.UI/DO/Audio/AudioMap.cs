/*
 * Keeps input-to-output routes as a list of pairs compared with object Equals. It raises a change
 * on Routes whenever a route is added or removed.
 */
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;

namespace Pro.DO.Audio
{
    /// <summary>Which inputs feed each output channel.</summary>
    public class AudioMap<TIn, TOut> : NotifyPropertyChangedBase
    {
        private readonly List<KeyValuePair<TIn, TOut>> _routes = new List<KeyValuePair<TIn, TOut>>();

        /// <summary>
        /// Returns a copy, so callers can enumerate it while routes change.
        /// </summary>
        public IEnumerable<KeyValuePair<TIn, TOut>> Routes => _routes.ToArray();

        public bool IsMapped(TIn input, TOut output) => _routes.Any(r => Equals(r.Key, input) && Equals(r.Value, output));

        public void SetMapped(TIn input, TOut output, bool mapped)
        {
            // Does nothing when the route is already in the wanted state. This keeps each pair in
            // the list at most once and avoids a needless change event.
            if (mapped == IsMapped(input, output))
            {
                return;
            }
            if (mapped)
            {
                _routes.Add(new KeyValuePair<TIn, TOut>(input, output));
            }
            else
            {
                // Removes every matching pair.
                _routes.RemoveAll(r => Equals(r.Key, input) && Equals(r.Value, output));
            }
            OnPropertyChanged(nameof(Routes));
        }
    }
}
