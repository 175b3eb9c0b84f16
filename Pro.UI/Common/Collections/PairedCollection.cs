/*
 * Holds the selector's value for each source item, in source order, rebuilt whole at construction
 * and on each change of a source that tells its changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Pro.Common.Collections
{
    /// <summary>An observable collection that follows a source collection, holding a value selected from each of its items.</summary>
    public partial class PairedCollection<TSource, T> : ObservableCollection<T>
    {
        private readonly IEnumerable<TSource> _source;
        private readonly Func<TSource, T> _selector;

        public PairedCollection(IEnumerable<TSource> source, Func<TSource, T> selector)
        {
            _source = source;
            _selector = selector;
            if (source is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged += (s, e) => Sync();
            }
            Sync();
        }

        private void Sync()
        {
            // Values are made before the clear, so a selector that throws leaves the old values in
            // place.
            var items = _source.Select(_selector).ToList();
            Items.Clear();
            items.ForEach(Items.Add);
            // Items is changed directly, so one Reset stands in for the per-item events.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
