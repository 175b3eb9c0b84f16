// Stand-in for the online media store: it offers the media files of a local folder (named by
// Services.Settings.MediaStoreFolder): Free/* to anyone, Purchase/* only once paid. Every purchase
// answers unpaid unless a test's own call (MarkPaid) has paid for it.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Stubs.Services
{
    public static class MediaStoreService
    {
        private static readonly HashSet<string> Paid = new HashSet<string>();

        /// <summary>The store's media: (name, whether it must be bought).</summary>
        public static IEnumerable<(string Name, bool Purchase)> Offers(string folder)
        {
            return Files(folder, "Free").Select(f => (Path.GetFileName(f), false))
                .Concat(Files(folder, "Purchase").Select(f => (Path.GetFileName(f), true))).ToList();
        }

        /// <summary>Copies the media into the target folder; null when it must be bought and is unpaid.</summary>
        public static string Download(string folder, string name, string targetFolder)
        {
            var source = Path.Combine(folder, "Free", name);
            if (!File.Exists(source))
            {
                source = Path.Combine(folder, "Purchase", name);
                lock (Paid)
                {
                    if (!Paid.Contains(name) || !File.Exists(source))
                    {
                        return null;
                    }
                }
            }
            Directory.CreateDirectory(targetFolder);
            var target = Path.Combine(targetFolder, name);
            File.Copy(source, target, true);
            return target;
        }

        /// <summary>Test hook: the payment for the media went through.</summary>
        public static void MarkPaid(string name)
        {
            lock (Paid)
            {
                Paid.Add(name);
            }
        }

        private static IEnumerable<string> Files(string folder, string kind)
        {
            var path = Path.Combine(folder ?? string.Empty, kind);
            return Directory.Exists(path) ? Directory.GetFiles(path).OrderBy(f => f) : Enumerable.Empty<string>();
        }
    }
}
