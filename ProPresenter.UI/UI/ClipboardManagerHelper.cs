using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace ProPresenter.UI
{
    /// <summary>
    /// Copies document items (messages, ...) to the program's clipboard and pastes copies of them back.
    /// </summary>
    public static class ClipboardManagerHelper
    {
        private static Type _itemType;
        private static string _content;

        public static void CopyFromCollection<T>(IEnumerable<T> items)
        {
            _content = JsonSerializer.Serialize(items.ToList());
            _itemType = typeof(T);
        }

        public static bool CanPasteIntoCollection<T>() => _content != null && _itemType == typeof(T);

        /// <summary>Inserts copies of the copied items at the index; returns them.</summary>
        public static IEnumerable<T> PasteIntoCollection<TCollection, T>(TCollection collection, int index) where TCollection : IList<T>
        {
            if (!CanPasteIntoCollection<T>())
            {
                return Enumerable.Empty<T>();
            }
            var items = JsonSerializer.Deserialize<List<T>>(_content);
            index = Math.Max(0, Math.Min(index, collection.Count));
            foreach (var item in items)
            {
                collection.Insert(index++, item);
            }
            return items;
        }
    }
}
