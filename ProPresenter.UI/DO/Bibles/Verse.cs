namespace ProPresenter.DO.Bibles
{
    /// <summary>A verse, or verses joined in the translation (StartNumber to EndNumber).</summary>
    public class Verse
    {
        public Verse(VerseKey key, int startNumber, int endNumber, string text)
        {
            Key = new VerseKey(key.Book, key.Chapter, this);
            StartNumber = startNumber;
            EndNumber = endNumber;
            Text = text;
        }

        /// <summary>Where the verse is: its book and chapter, and itself.</summary>
        public VerseKey Key { get; }

        public int StartNumber { get; }

        public int EndNumber { get; }

        public string Text { get; }

        public BibleReference Reference => new BibleReference(Key.Book.Index, Key.Book.Key, Key.Book.Name, Key.Chapter.Number, StartNumber);
    }
}
