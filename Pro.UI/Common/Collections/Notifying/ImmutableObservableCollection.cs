using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Pro.Common.Collections.Notifying
{
    /// <summary>A read-only view of an observable collection that tells its changes.</summary>
    public class ImmutableObservableCollection<T> : ReadOnlyObservableCollection<T>
    {
        public ImmutableObservableCollection(ObservableCollection<T> list)
            : base(list)
        {
        }

        public new event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add => base.CollectionChanged += value;
            remove => base.CollectionChanged -= value;
        }
    }
}
