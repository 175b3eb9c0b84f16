namespace Pro.Common.Collections
{
    public partial class FilteredObservableCollection<T> : INotifyEnumerableChanged<T>
    {
    }
}
