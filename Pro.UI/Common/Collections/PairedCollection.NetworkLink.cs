namespace Pro.Common.Collections
{
    public partial class PairedCollection<TSource, T> : INotifyEnumerableChanged<T>
    {
    }
}
