/*
 * Keeps an observable list of the source items that pass the filter, in source order, rebuilt
 * whole on each source change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Pro.Common.Collections
{
    /// <summary>The items of a source collection that pass a filter, kept up to date with the source.</summary>
    public partial class FilteredObservableCollection<T> : ObservableCollection<T>
    {
        private IEnumerable<T> _source;
        private readonly Func<T, bool> _filter;

        public FilteredObservableCollection(IEnumerable<T> source, Func<T, bool> filter)
        {
            _source = source;
            _filter = filter;
            // Only a source that tells its changes is followed; with any other, the list changes
            // only on Refresh.
            if (source is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged += OnSourceChanged;
            }
            Refresh();
        }

        /// <summary>Applies the filter again.</summary>
        public void Refresh()
        {
            // Matches are read before the clear; a null source gives an empty list.
            var items = _source?.Where(_filter).ToList() ?? new List<T>();
            Items.Clear();
            items.ForEach(Items.Add);
            // Items is changed directly, so no event is raised per item; one Reset tells observers
            // to read the list again.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
