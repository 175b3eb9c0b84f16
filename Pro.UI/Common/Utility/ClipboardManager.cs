/*
 * Keeps one item per copy on the shared program clipboard, tagged with the type argument it was
 * set with. A read finds the item only when asked for that exact type.
 */
using System.Collections.Generic;
using System.Linq;
using Pro.Interprocess;
using Pro.Interprocess.DataContracts;

namespace Pro.Common.Utility
{
    /// <summary>Puts data on the program's clipboard and reads it back by its type.</summary>
    public static class ClipboardManager
    {
        public static bool ContainsData<T>()
        {
            // Matches the type exactly, so an item set as a derived type is not found when asked
            // for as its base type.
            return ProgramClipboard.Content?.ItemType == typeof(T);
        }

        public static T GetData<T>()
        {
            // Gives default when the clipboard holds nothing or holds another type.
            return ContainsData<T>() ? (T)ProgramClipboard.Content.Items.First() : default;
        }

        public static void SetData<T>(T data)
        {
            ProgramClipboard.Content = new ClipboardData(typeof(T), new List<object> { data });
        }
    }
}
