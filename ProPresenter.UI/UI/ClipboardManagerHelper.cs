using System.Collections.Generic;
using System.Linq;
using Pro.Editor;

namespace ProPresenter.UI
{
    /// <summary>The program's clipboard for its own documents' items: what was copied last, pasted as new copies.</summary>
    public static class ClipboardManagerHelper
    {
        private static object _copied;

        public static void CopyFromCollection<TData>(TData data)
        {
            _copied = data;
        }

        public static bool CanPasteIntoCollection<TData>()
        {
            return _copied is TData;
        }

        /// <summary>Pastes what was copied after the item at the index; returns what was pasted.</summary>
        public static IEnumerable<TData> PasteIntoCollection<TTarget, TData>(TTarget target, int index) where TTarget : IClipboardTarget<TData>
        {
            return _copied is TData data ? target.Paste(new[] { data }, index) : Enumerable.Empty<TData>();
        }
    }
}
