using ProPresenter.DO.Bibles;

namespace ProPresenter.UI.Bibles
{
    /// <summary>A book, chapter or verse picked in the Bible view.</summary>
    public class SelectBibleReferenceCommandParameter
    {
        public SelectBibleReferenceCommandParameter(Book book, Chapter chapter = null, Verse verse = null)
        {
            Book = book;
            Chapter = chapter;
            Verse = verse;
        }

        public Book Book { get; }

        public Chapter Chapter { get; }

        public Verse Verse { get; }
    }
}
