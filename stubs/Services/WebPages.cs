// Stand-in for the web pages that the embedded browser shows: a page submitted leads to the address
// that its site answers, as each stand-in service registers it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs.Services
{
    public static class WebPages
    {
        private static readonly Dictionary<string, Func<string, string>> Sites = new Dictionary<string, Func<string, string>>();

        /// <summary>Pages under the address prefix answer through the handler.</summary>
        public static void Register(string prefix, Func<string, string> submit)
        {
            lock (Sites)
            {
                Sites[prefix] = submit;
            }
        }

        /// <summary>The address the page leads to once submitted; the page itself when no site answers.</summary>
        public static string Submit(string url)
        {
            Func<string, string> site;
            lock (Sites)
            {
                site = Sites.Where(s => url?.StartsWith(s.Key, StringComparison.OrdinalIgnoreCase) == true).Select(s => s.Value).FirstOrDefault();
            }
            return site?.Invoke(url) ?? url;
        }
    }
}
