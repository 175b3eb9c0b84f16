namespace ProPresenter.DO.Media
{
    public partial interface IIndexingService
    {
        /// <summary>How many documents were handed in to be indexed.</summary>
        int? TotalIndexCount { get; }

        /// <summary>How many of them are indexed.</summary>
        int? CurrentIndexedCount { get; }

        void Index(System.Collections.Generic.IEnumerable<string> files, System.Func<string, string> textOf);

        bool IsIndexed(string file);

        System.Collections.Generic.IEnumerable<string> Search(string text);
    }
}
