/*
 * Turns a chapter's verse texts into verses numbered from 1, each spanning one number, and finds
 * the verse whose span holds a number.
 */
using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.DO.Bibles
{
    public class Chapter
    {
        public Chapter(Book book, int number, IEnumerable<string> verses)
        {
            Number = number;
            // The Verse constructor swaps this null for the verse itself.
            Verses = verses.Select((text, i) => new Verse(new VerseKey(book, this, null), i + 1, i + 1, text)).ToList();
        }

        public int Number { get; }

        public IReadOnlyList<Verse> Verses { get; }

        public int FirstVerseNumber => Verses.First().StartNumber;

        public int LastVerseNumber => Verses.Last().EndNumber;

        public Verse GetVerse(int number) => Verses.FirstOrDefault(v => v.StartNumber <= number && number <= v.EndNumber);
    }
}
