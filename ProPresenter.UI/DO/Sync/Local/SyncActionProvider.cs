using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ProPresenter.DO.Sync.Local
{
    /// <summary>Which files a sync copies: those missing at the target, and, when replacing, those that differ.</summary>
    public class SyncActionProvider
    {
        public IEnumerable<string> GetFilesToCopy(FileRepository source, FileRepository target, bool replaceFiles)
        {
            return source.GetFiles().Where(f =>
            {
                var to = new FileInfo(target.GetFullPath(f));
                if (!to.Exists)
                {
                    return true;
                }
                var from = new FileInfo(source.GetFullPath(f));
                return replaceFiles && (from.Length != to.Length || from.LastWriteTimeUtc != to.LastWriteTimeUtc);
            }).ToList();
        }
    }
}
