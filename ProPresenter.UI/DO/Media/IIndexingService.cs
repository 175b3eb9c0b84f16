using System.ComponentModel;

namespace ProPresenter.DO.Media
{
    /// <summary>Indexes the documents for search in the background.</summary>
    public partial interface IIndexingService : INotifyPropertyChanged
    {
        bool IsIndexing { get; }
    }
}
