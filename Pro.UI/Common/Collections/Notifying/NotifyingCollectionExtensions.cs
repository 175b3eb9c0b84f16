using System.Collections.ObjectModel;

namespace Pro.Common.Collections.Notifying
{
    public static class NotifyingCollectionExtensions
    {
        /// <summary>A read-only view of the list that follows and tells its changes.</summary>
        public static ImmutableObservableCollection<T> AsImmutable<T>(this ObservableCollection<T> list)
        {
            return new ImmutableObservableCollection<T>(list);
        }
    }
}
