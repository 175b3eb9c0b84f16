/*
 * Holds one Bible translation as books, chapters and verses. Load reads a JSON file into the
 * private BibleFile and BookFile shapes, builds a Book for each entry and passes the books to the
 * constructor, which sorts them by Index. Book lookup and the verse range both walk that sorted
 * list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace ProPresenter.DO.Bibles
{
    /// <summary>
    /// A Bible translation read from its file: {"Name", "Abbreviation", "Language",
    /// "Books": [{"Index", "Key", "Name", "Chapters": [["verse 1", "verse 2", ...], ...]}]}.
    /// </summary>
    public class BibleBase
    {
        public BibleBase(string name, string abbreviation, string language, IEnumerable<Book> books)
        {
            Name = name;
            TrackingAbbreviation = abbreviation;
            Language = language;
            // Sorted by Index, so books come in canonical order whatever order the file lists them
            // in; GetVerseContentRange depends on this.
            Books = books.OrderBy(b => b.Index).ToList();
        }

        public string Name { get; }

        /// <summary>The abbreviation that names this translation everywhere (settings, store, files).</summary>
        public string TrackingAbbreviation { get; }

        public string DisplayAbbreviation => TrackingAbbreviation;

        public string Language { get; }

        public IReadOnlyList<Book> Books { get; }

        public string FilePath { get; private set; }

        /// <summary>
        /// Null when no book has that index.
        /// </summary>
        public Book GetBook(int index) => Books.FirstOrDefault(b => b.Index == index);

        /// <summary>The verses from start to end, both included, across chapters and books.</summary>
        public IEnumerable<Verse> GetVerseContentRange(BibleReference start, BibleReference end)
        {
            // Relies on verses coming in reference order. John 3:16 to 3:18 skips to 3:16 and
            // takes 16, 17 and 18. A start after the end yields nothing.
            return Books.SelectMany(b => b.Chapters).SelectMany(c => c.Verses)
                .SkipWhile(v => v.Reference.CompareTo(start) < 0)
                .TakeWhile(v => v.Reference.CompareTo(end) <= 0);
        }

        public static BibleBase Load(string path)
        {
            var file = JsonSerializer.Deserialize<BibleFile>(File.ReadAllText(path));
            var books = file.Books.Select(b => new Book(b.Index, b.Key, b.Name, b.Chapters));
            // FilePath is set only here, so a Bible built directly has none.
            return new BibleBase(file.Name, file.Abbreviation, file.Language, books) { FilePath = path };
        }

        /// <summary>
        /// Its property names must match the file's keys exactly, because System.Text.Json compares
        /// them case-sensitively by default.
        /// </summary>
        private class BibleFile
        {
            public string Name { get; set; }

            public string Abbreviation { get; set; }

            public string Language { get; set; }

            /// <summary>
            /// A file with no Books key yields an empty list, and so no books.
            /// </summary>
            public List<BookFile> Books { get; set; } = new List<BookFile>();
        }

        private class BookFile
        {
            public int Index { get; set; }

            public string Key { get; set; }

            public string Name { get; set; }

            public List<List<string>> Chapters { get; set; } = new List<List<string>>();
        }
    }
}
