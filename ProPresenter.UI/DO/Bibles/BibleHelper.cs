using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ProPresenter.DO.Bibles
{
    /// <summary>Reads, checks, writes and steps through Bible references.</summary>
    public static class BibleHelper
    {
        // Book, then optionally chapter[:verse] and -chapter-or-verse[:verse]: "John", "1 John 2", "Jn 3:16-18", "Gen 1:3-2:2".
        private static readonly Regex ReferencePattern = new Regex(
            @"^\s*(?<book>(\d\s*)?[^\d:.\-]+?)\.?\s*(?:(?<c1>\d+)(?:\s*[:.\s]\s*(?<v1>\d+))?(?:\s*-\s*(?<n2>\d+)(?:\s*[:.]\s*(?<v2>\d+))?)?)?\s*$",
            RegexOptions.Compiled);

        /// <summary>
        /// Reads a reference as typed: a book (a name, the start of one, or its key), then chapter and verses;
        /// a book alone means all of it, a chapter alone all its verses. Verse numbers are not checked here
        /// (ValidateBibleReference does that). False when the text names no book of the Bible.
        /// </summary>
        public static bool ParseReferenceText(BibleBase bible, string text, out BibleReference start, out BibleReference end)
        {
            start = BibleReference.Invalid;
            end = BibleReference.Invalid;
            var match = ReferencePattern.Match(text ?? string.Empty);
            if (bible == null || !match.Success)
            {
                return false;
            }
            var book = FindBook(bible, match.Groups["book"].Value);
            if (book == null)
            {
                return false;
            }
            int? number(string group) => match.Groups[group].Success ? int.Parse(match.Groups[group].Value) : null;
            var c1 = number("c1");
            var v1 = number("v1");
            var n2 = number("n2");
            var v2 = number("v2");

            int startChapter, startVerse, endChapter, endVerse;
            if (c1 == null)
            {
                (startChapter, startVerse, endChapter, endVerse) = (book.FirstChapterNumber, 1, book.LastChapterNumber, int.MaxValue);
            }
            else if (v1 == null)
            {
                // "3", "3-4", "3-4:2"
                (startChapter, startVerse, endChapter, endVerse) = (c1.Value, 1, n2 ?? c1.Value, v2 ?? int.MaxValue);
            }
            else if (n2 == null)
            {
                (startChapter, startVerse, endChapter, endVerse) = (c1.Value, v1.Value, c1.Value, v1.Value);
            }
            else if (v2 == null)
            {
                (startChapter, startVerse, endChapter, endVerse) = (c1.Value, v1.Value, c1.Value, n2.Value);
            }
            else
            {
                (startChapter, startVerse, endChapter, endVerse) = (c1.Value, v1.Value, n2.Value, v2.Value);
            }
            start = new BibleReference(book.Index, book.Key, book.Name, startChapter, startVerse);
            end = new BibleReference(book.Index, book.Key, book.Name, endChapter, endVerse);
            return true;
        }

        /// <summary>The reference within the Bible: verses beyond a chapter's ends come to them; a missing book or chapter is invalid.</summary>
        public static BibleReference ValidateBibleReference(BibleBase bible, BibleReference reference)
        {
            var book = bible?.GetBook(reference.BookIndex);
            var chapter = book?.GetChapter(reference.Chapter);
            if (chapter == null)
            {
                return BibleReference.Invalid;
            }
            var verse = Math.Min(Math.Max(reference.Verse, chapter.FirstVerseNumber), chapter.LastVerseNumber);
            return new BibleReference(book.Index, book.Key, book.Name, chapter.Number, verse);
        }

        /// <summary>The passage written out with the Bible's book names: "John 1:2", "John 1:2-3", "Genesis 1:3-2:2".</summary>
        public static string GetReferenceText(BibleBase bible, BibleReference start, BibleReference end)
        {
            string bookName(BibleReference r) => bible?.GetBook(r.BookIndex)?.Name ?? r.BookName;
            var text = $"{bookName(start)} {start.Chapter}:{start.Verse}";
            if (start.BookIndex != end.BookIndex)
            {
                return $"{text}-{bookName(end)} {end.Chapter}:{end.Verse}";
            }
            if (start.Chapter != end.Chapter)
            {
                return $"{text}-{end.Chapter}:{end.Verse}";
            }
            return start.Verse == end.Verse ? text : $"{text}-{end.Verse}";
        }

        /// <summary>The verse after (or before) the reference, across chapter and book ends; invalid past the Bible's ends.</summary>
        public static BibleReference NavigateBibleVerse(BibleBase bible, BibleReference reference, bool forward)
        {
            if (bible == null || !reference.IsValid)
            {
                return BibleReference.Invalid;
            }
            var verses = bible.Books.SelectMany(b => b.Chapters).SelectMany(c => c.Verses);
            var verse = forward
                ? verses.FirstOrDefault(v => v.Reference.CompareTo(reference) > 0 && !Contains(v, reference))
                : verses.LastOrDefault(v => v.Reference.CompareTo(reference) < 0 && !Contains(v, reference));
            return verse?.Reference ?? BibleReference.Invalid;
        }

        private static bool Contains(Verse verse, BibleReference reference)
        {
            return verse.Key.Book.Index == reference.BookIndex && verse.Key.Chapter.Number == reference.Chapter
                && verse.StartNumber <= reference.Verse && reference.Verse <= verse.EndNumber;
        }

        private static Book FindBook(BibleBase bible, string text)
        {
            string normalize(string s) => new string(s.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
            var typed = normalize(text);
            if (typed.Length == 0)
            {
                return null;
            }
            return bible.Books.FirstOrDefault(b => normalize(b.Name) == typed || normalize(b.Key ?? string.Empty) == typed)
                ?? bible.Books.FirstOrDefault(b => normalize(b.Name).StartsWith(typed, StringComparison.Ordinal));
        }
    }
}
