/*
 * A value type naming one verse by book index, chapter and verse number, ordered by book, then
 * chapter, then verse. The book key and name are only for display and play no part in ordering or
 * validity.
 */
using System;

namespace ProPresenter.DO.Bibles
{
    /// <summary>A verse of a book, by the book's canon index; the default value is invalid.</summary>
    public readonly struct BibleReference : IComparable<BibleReference>
    {
        public static readonly BibleReference Invalid = default;

        public BibleReference(int bookIndex, string bookKey, string bookName, int chapter, int verse)
        {
            BookIndex = bookIndex;
            BookKey = bookKey;
            BookName = bookName;
            Chapter = chapter;
            Verse = verse;
        }

        public int BookIndex { get; }

        public string BookKey { get; }

        public string BookName { get; }

        public int Chapter { get; }

        public int Verse { get; }

        /// <summary>
        /// A zero or negative part makes the reference invalid, so the default value (all zeros)
        /// and Invalid fail this check.
        /// </summary>
        public bool IsValid => BookIndex > 0 && Chapter > 0 && Verse > 0;

        public int CompareTo(BibleReference other)
        {
            var book = BookIndex.CompareTo(other.BookIndex);
            if (book != 0)
            {
                return book;
            }
            var chapter = Chapter.CompareTo(other.Chapter);
            // Example: John 3:16 before John 4:1, since the chapters differ before the verses are
            // compared.
            return chapter != 0 ? chapter : Verse.CompareTo(other.Verse);
        }

        public override string ToString() => $"{BookName} {Chapter}:{Verse}";
    }
}
