/*
 * Presents a read-only list as a changing sequence that never raises a change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Pro.Common.Collections
{
    /// <summary>A fixed sequence shown where a changing one is expected: it never changes.</summary>
    public class StaticCollectionAdapter<T> : INotifyEnumerableChanged<T>
    {
        private readonly IReadOnlyList<T> _items;

        public StaticCollectionAdapter(IReadOnlyList<T> items)
        {
            _items = items;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Handlers are dropped at once: the items never change, so no handler would ever be
            // called.
            add { }
            remove { }
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
