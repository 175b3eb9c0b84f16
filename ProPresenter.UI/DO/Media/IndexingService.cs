using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.Background;
using Pro.Common.Components;

namespace ProPresenter.DO.Media
{
    /// <summary>
    /// Indexes files by the words of their names and text, on the shared worker, raising IsIndexing while it works.
    /// </summary>
    public partial class IndexingService : NotifyPropertyChangedBase, IIndexingService
    {
        /// <summary>
        /// Keys ignore case, so "Song" and "song" share one set.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _index = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Each file's last write time when it was indexed; IsIndexed compares against it.
        /// </summary>
        private readonly Dictionary<string, DateTime> _indexed = new Dictionary<string, DateTime>();
        private bool _isIndexing;

        public bool IsIndexing
        {
            get => _isIndexing;
            private set => SetValue(nameof(IsIndexing), ref _isIndexing, value);
        }

        /// <summary>Adds the files to the index in the background, by the words of their names and of the text that textOf reads from each.</summary>
        public void Index(IEnumerable<string> files, Func<string, string> textOf)
        {
            // Copied now, so the background job is unaffected by later changes to the source.
            var list = files.ToList();
            IsIndexing = true;
            TotalIndexCount += list.Count;
            SharedWorkerPool.Queue.AddJob(() =>
            {
                try
                {
                    foreach (var file in list)
                    {
                        // Read before the text, so a write during indexing leaves the file
                        // reported as not indexed.
                        var written = File.GetLastWriteTimeUtc(file);
                        var words = Words(Path.GetFileNameWithoutExtension(file) + "\n" + textOf(file));
                        lock (_index)
                        {
                            // The file is dropped from every word first, so reindexing leaves no
                            // stale words.
                            foreach (var old in _index.Values)
                            {
                                old.Remove(file);
                            }
                            foreach (var word in words)
                            {
                                if (!_index.TryGetValue(word, out var set))
                                {
                                    _index[word] = set = new HashSet<string>();
                                }
                                set.Add(file);
                            }
                            _indexed[file] = written;
                        }
                        CurrentIndexedCount++;
                    }
                }
                finally
                {
                    IsIndexing = false;
                }
            });
        }

        /// <summary>Whether the file is indexed as it is now (not written since).</summary>
        public bool IsIndexed(string file)
        {
            lock (_index)
            {
                return _indexed.TryGetValue(file, out var written) && written == File.GetLastWriteTimeUtc(file);
            }
        }

        /// <summary>The indexed files that hold every word of the text, each within one of their words.</summary>
        public IEnumerable<string> Search(string text)
        {
            lock (_index)
            {
                var sets = Words(text).Select(w => _index.Where(e => e.Key.Contains(w, StringComparison.OrdinalIgnoreCase)).SelectMany(e => e.Value).ToHashSet()).ToList();
                // No words gives no files, not every file; the intersection keeps only files
                // matching all words, e.g. "amaz grace" finds a file indexed under "Amazing" and
                // "graceful".
                return sets.Count == 0 ? Enumerable.Empty<string>() : sets.Aggregate((a, b) => new HashSet<string>(a.Intersect(b))).ToList();
            }
        }

        /// <summary>
        /// A null separator splits on whitespace.
        /// </summary>
        private static IEnumerable<string> Words(string text) => text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    }
}
