using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Pro.Common.Collections
{
    /// <summary>
    /// A collection of items made one for one from the items of a source collection, in its order,
    /// following the source's changes; an item keeps its pair while its source item stays.
    /// </summary>
    public class PairedCollection<TSource, TTarget> : ObservableCollection<TTarget>, INotifyEnumerableChanged<TTarget>
    {
        private readonly IEnumerable<TSource> _source;
        private readonly Func<TSource, TTarget> _create;
        private readonly Dictionary<TSource, TTarget> _pairs = new Dictionary<TSource, TTarget>();

        public PairedCollection(IEnumerable<TSource> source, Func<TSource, TTarget> create)
        {
            _source = source;
            _create = create;
            if (source is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged += (s, e) => Synchronize();
            }
            Synchronize();
        }

        public TTarget PairOf(TSource item) => _pairs.TryGetValue(item, out var target) ? target : default;

        private void Synchronize()
        {
            var items = _source.ToList();
            foreach (var gone in _pairs.Keys.Except(items).ToList())
            {
                Remove(_pairs[gone]);
                _pairs.Remove(gone);
            }
            for (var i = 0; i < items.Count; i++)
            {
                if (!_pairs.TryGetValue(items[i], out var target))
                {
                    _pairs[items[i]] = target = _create(items[i]);
                    Insert(i, target);
                }
                else if (IndexOf(target) != i)
                {
                    Move(IndexOf(target), i);
                }
            }
        }
    }
}
