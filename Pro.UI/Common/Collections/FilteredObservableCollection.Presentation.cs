/*
 * Lets a subclass swap the source collection, moving the change handler from the old source to the
 * new and filtering at once.
 */
using System.Collections.Specialized;

namespace Pro.Common.Collections
{
    public partial class FilteredObservableCollection<T>
    {
        /// <summary>The source collection; setting it filters the new source.</summary>
        public INotifyEnumerableChanged<T> Collection
        {
            // Reads null when the source is not an INotifyEnumerableChanged, such as a plain
            // sequence given to the constructor.
            get => _source as INotifyEnumerableChanged<T>;
            protected set
            {
                // The old source is unhooked, so its changes stop refreshing this list.
                if (_source is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= OnSourceChanged;
                }
                _source = value;
                // A null source leaves the list empty after the refresh.
                if (value != null)
                {
                    value.CollectionChanged += OnSourceChanged;
                }
                Refresh();
            }
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();
    }
}
