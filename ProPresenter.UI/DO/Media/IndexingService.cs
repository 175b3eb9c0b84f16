using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.Background;
using Pro.Common.Components;

namespace ProPresenter.DO.Media
{
    /// <summary>
    /// Indexes files by the words of their names, on the shared worker, raising IsIndexing while it works.
    /// </summary>
    public partial class IndexingService : NotifyPropertyChangedBase, IIndexingService
    {
        private readonly Dictionary<string, HashSet<string>> _index = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        private bool _isIndexing;

        public bool IsIndexing
        {
            get => _isIndexing;
            private set => SetValue(nameof(IsIndexing), ref _isIndexing, value);
        }

        /// <summary>Adds the files to the index in the background.</summary>
        public void Index(IEnumerable<string> files)
        {
            var list = files.ToList();
            IsIndexing = true;
            TotalIndexCount += list.Count;
            SharedWorkerPool.Queue.AddJob(() =>
            {
                lock (_index)
                {
                    foreach (var file in list)
                    {
                        foreach (var word in Words(Path.GetFileNameWithoutExtension(file)))
                        {
                            if (!_index.TryGetValue(word, out var set))
                            {
                                _index[word] = set = new HashSet<string>();
                            }
                            set.Add(file);
                        }
                        CurrentIndexedCount++;
                    }
                }
                IsIndexing = false;
            });
        }

        /// <summary>The indexed files whose names hold every word of the text.</summary>
        public IEnumerable<string> Search(string text)
        {
            lock (_index)
            {
                var sets = Words(text).Select(w => _index.TryGetValue(w, out var s) ? s : new HashSet<string>()).ToList();
                return sets.Count == 0 ? Enumerable.Empty<string>() : sets.Aggregate((a, b) => new HashSet<string>(a.Intersect(b))).ToList();
            }
        }

        private static IEnumerable<string> Words(string text) => text.Split(new[] { ' ', '-', '_', '.' }, StringSplitOptions.RemoveEmptyEntries);
    }
}
