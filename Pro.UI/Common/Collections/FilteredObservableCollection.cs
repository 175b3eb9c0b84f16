using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Pro.Common.Collections
{
    /// <summary>
    /// The items of a source collection that pass a filter, in the source's order; follows the source's
    /// changes, and <see cref="Refresh"/> applies the filter again.
    /// </summary>
    public class FilteredObservableCollection<T> : ObservableCollection<T>, INotifyEnumerableChanged<T>
    {
        private readonly IEnumerable<T> _source;
        private readonly Func<T, bool> _filter;

        public FilteredObservableCollection(IEnumerable<T> source, Func<T, bool> filter)
        {
            _source = source;
            _filter = filter;
            if (source is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged += (s, e) => Refresh();
            }
            Refresh();
        }

        public void Refresh()
        {
            var items = _source.Where(_filter).ToList();
            if (items.SequenceEqual(this))
            {
                return;
            }
            Clear();
            items.ForEach(Add);
        }
    }
}
