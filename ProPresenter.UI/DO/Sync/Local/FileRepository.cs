/*
 * Lists the files in the included sync folders under a root, as paths relative to that root, and
 * joins relative paths back onto it. Both sync sides use the same folder names, so a path listed
 * on one side maps onto the other side's root.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ProPresenter.DO.Sync.Local
{
    /// <summary>The synced files under a root folder, by their paths relative to it.</summary>
    public abstract class FileRepository
    {
        private readonly SyncDataProvider _provider;

        protected FileRepository(SyncDataProvider provider)
        {
            _provider = provider;
        }

        public abstract string Root { get; }

        public virtual IEnumerable<string> GetFiles()
        {
            // Included folders missing under this root are skipped; the list is built at once, not
            // lazily.
            return _provider.Folders
                .Select(f => Path.Combine(Root, f))
                .Where(Directory.Exists)
                .SelectMany(f => Directory.GetFiles(f, "*", SearchOption.AllDirectories))
                .Select(f => Path.GetRelativePath(Root, f))
                .ToList();
        }

        public string GetFullPath(string relativePath) => Path.Combine(Root, relativePath);
    }
}
