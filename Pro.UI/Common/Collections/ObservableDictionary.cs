/*
 * Wraps a dictionary and raises a collection event for each add, set, remove or clear, followed by
 * property events. Each change goes through the indexer, Add, Remove or Clear, and each calls
 * Raise only after the dictionary has changed, so handlers read the new state. Event items are
 * key-value pairs with no index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Pro.Common.Collections
{
    /// <summary>A dictionary that tells its observers when an entry is added, set or removed.</summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public TValue this[TKey key]
        {
            get => _items[key];
            set
            {
                // Setting a new key goes through Add, so it reports an add, not a replace.
                if (!_items.TryGetValue(key, out var old))
                {
                    Add(key, value);
                    return;
                }
                _items[key] = value;
                // The replace event carries the new and the old pair under the same key.
                Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old)));
            }
        }

        public ICollection<TKey> Keys => _items.Keys;

        public ICollection<TValue> Values => _items.Values;

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            // A duplicate key throws here, before any event is raised.
            _items.Add(key, value);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
        }

        public bool Remove(TKey key)
        {
            // A missing key gives false and raises no event.
            if (!_items.TryGetValue(key, out var value))
            {
                return false;
            }
            _items.Remove(key);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)));
            return true;
        }

        public void Clear()
        {
            _items.Clear();
            // Reset carries no items, so handlers must read the dictionary anew.
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool ContainsKey(TKey key) => _items.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => _items.TryGetValue(key, out value);

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        /// <summary>
        /// Matches the key and the value both, through the dictionary's own pair lookup.
        /// </summary>
        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item);

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).CopyTo(array, arrayIndex);

        /// <summary>
        /// Removes only when the stored value matches too.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void Raise(NotifyCollectionChangedEventArgs e)
        {
            // The collection event comes first, then Count and the indexer name "Item[]" that
            // bindings watch; both property events are raised on every change, a replace included.
            CollectionChanged?.Invoke(this, e);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }
    }
}
