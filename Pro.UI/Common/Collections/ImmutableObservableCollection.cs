using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Pro.Common.Collections
{
    /// <summary>An observable list that only its owner (a subclass) changes.</summary>
    public class ImmutableObservableCollection<T> : IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        protected readonly ObservableCollection<T> Items;

        public ImmutableObservableCollection(IEnumerable<T> items = null)
        {
            Items = items == null ? new ObservableCollection<T>() : new ObservableCollection<T>(items);
            Items.CollectionChanged += (s, e) => CollectionChanged?.Invoke(this, e);
            ((INotifyPropertyChanged)Items).PropertyChanged += (s, e) => PropertyChanged?.Invoke(this, e);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count => Items.Count;

        public T this[int index] => Items[index];

        public int IndexOf(T item) => Items.IndexOf(item);

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
