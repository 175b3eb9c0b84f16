/*
 * Splits "//main/register/<name>/<code>" strings into a registration name and an unlock code,
 * returning false when the pattern does not match.
 */
using System;
using System.Text.RegularExpressions;

namespace ProPresenter
{
    public static class UriParser
    {
        /// <summary>
        /// The first group is greedy, so extra slashes go to the name: "//main/register/a/b/c"
        /// gives name "a/b", code "c".
        /// </summary>
        private static readonly Regex UnlockCodeRegex = new Regex(@"^\/\/main\/register\/(.+)\/(.+)$", RegexOptions.Compiled);

        public static bool TryParseUnlockCode(string parameters, out string registationName, out string unlockCode)
        {
            var match = UnlockCodeRegex.Match(parameters);
            if (match.Success)
            {
                // Only the name is unescaped and upper-cased: "my%20org" becomes "MY ORG", while
                // the code stays raw.
                registationName = Uri.UnescapeDataString(match.Groups[1].Value).ToUpperInvariant();
                unlockCode = match.Groups[2].Value;
            }
            else
            {
                registationName = null;
                unlockCode = null;
            }
            return match.Success;
        }
    }
}
