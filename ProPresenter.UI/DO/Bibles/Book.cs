/*
 * Builds a book from its chapters' verse texts, numbers the chapters from 1 in the order given,
 * and looks chapters up by number; FirstChapterNumber and LastChapterNumber throw when there are
 * no chapters.
 */
using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.DO.Bibles
{
    /// <summary>A book of a Bible; Index is its place in the canon (Genesis 1).</summary>
    public class Book
    {
        public Book(int index, string key, string name, IEnumerable<IEnumerable<string>> chapters)
        {
            Index = index;
            Key = key;
            Name = name;
            // Example: the third list of verse texts becomes chapter 3.
            Chapters = chapters.Select((verses, i) => new Chapter(this, i + 1, verses)).ToList();
        }

        public int Index { get; }

        public string Key { get; }

        public string Name { get; }

        public IReadOnlyList<Chapter> Chapters { get; }

        public int FirstChapterNumber => Chapters.First().Number;

        public int LastChapterNumber => Chapters.Last().Number;

        public Chapter GetChapter(int number) => Chapters.FirstOrDefault(c => c.Number == number);
    }
}
