/*
 * Searches one Bible by walking every book, chapter and verse in order, keeping each verse whose
 * text contains every space-separated query word, ignoring case; each hit carries a reference text
 * for that single verse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Searching;

namespace ProPresenter.DO.Bibles
{
    /// <summary>Finds the verses of one Bible that hold every word of a query.</summary>
    public class BibleSearchEngine
    {
        private readonly BibleBase _bible;

        public BibleSearchEngine(BibleBase bible)
        {
            _bible = bible;
        }

        public string Abbreviation => _bible.TrackingAbbreviation;

        public IEnumerable<SearchResult> Search(string query)
        {
            // A null or blank query yields no words and so no results, rather than matching every
            // verse.
            var words = (query ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (words.Length == 0)
            {
                return Enumerable.Empty<SearchResult>();
            }
            // The scan is deferred and runs again each time the result is enumerated.
            return _bible.Books.SelectMany(b => b.Chapters).SelectMany(c => c.Verses)
                .Where(v => words.All(w => v.Text.Contains(w, StringComparison.OrdinalIgnoreCase)))
                .Select(v => new SearchResult(v, BibleHelper.GetReferenceText(_bible, v.Reference, v.Reference)));
        }
    }
}
