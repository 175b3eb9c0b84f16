using ProPresenter.DO.Bibles;

namespace ProPresenter.DO.Searching
{
    /// <summary>A verse found by a Bible search, with its reference.</summary>
    public class SearchResult
    {
        public SearchResult(Verse verse, string referenceText)
        {
            Verse = verse;
            ReferenceText = referenceText;
        }

        public Verse Verse { get; }

        public string ReferenceText { get; }

        public string Text => Verse.Text;
    }
}
