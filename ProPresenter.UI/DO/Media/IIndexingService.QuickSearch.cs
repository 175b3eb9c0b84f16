namespace ProPresenter.DO.Media
{
    public partial interface IIndexingService
    {
        /// <summary>How many documents were handed in to be indexed.</summary>
        int? TotalIndexCount { get; }

        /// <summary>How many of them are indexed.</summary>
        int? CurrentIndexedCount { get; }
    }
}
