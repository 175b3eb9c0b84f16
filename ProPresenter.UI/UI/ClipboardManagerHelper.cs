using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Pro.Editor;
using Pro.Interprocess;
using Pro.Interprocess.DataContracts;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;

namespace ProPresenter.UI
{
    /// <summary>
    /// Copies document items (messages, macros, ...) to the program's clipboard and pastes copies of them back:
    /// into an <see cref="IClipboardTarget{T}"/> by its own rule, else into a list at the index.
    /// </summary>
    public static class ClipboardManagerHelper
    {
        public static void CopyFromCollection<T>(IEnumerable<T> items)
        {
            ProgramClipboard.Content = new ClipboardData(typeof(T), items.Select(i => (object)Copy(i)).ToList());
        }

        public static bool CanPasteIntoCollection<T>() => ProgramClipboard.Content?.ItemType == typeof(T);

        /// <summary>Pastes copies of the copied items at the index; returns them.</summary>
        public static IEnumerable<T> PasteIntoCollection<TCollection, T>(TCollection collection, int index)
        {
            if (!CanPasteIntoCollection<T>())
            {
                return Enumerable.Empty<T>();
            }
            var items = ProgramClipboard.Content.Items.Cast<T>().ToList();
            if (collection is IClipboardTarget<T> target)
            {
                return target.Paste(items, index).ToList();
            }
            var list = (IList<T>)collection;
            var copies = items.Select(Copy).ToList();
            index = Math.Max(0, Math.Min(index, list.Count));
            foreach (var item in copies)
            {
                list.Insert(index++, item);
            }
            return copies;
        }

        private static T Copy<T>(T item) => item is ICloneable cloneable ? (T)cloneable.Clone() : JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(item));

        /// <summary>Copies the items, then takes them out of the collection.</summary>
        public static void CutFromCollection<T>(IList<T> collection, IEnumerable<T> items)
        {
            var cut = items.ToList();
            CopyFromCollection(cut);
            cut.ForEach(i => collection.Remove(i));
        }

        /// <summary>Pastes copies of the copied items into the list at the index; returns them.</summary>
        public static IEnumerable<T> PasteIntoCollection<T>(IList<T> collection, int index) => PasteIntoCollection<IList<T>, T>(collection, index);

        /// <summary>Pastes copies of the copied items into the target by its own rule; returns them.</summary>
        public static IEnumerable<T> PasteIntoCollection<T>(IClipboardTarget<T> target, int index)
        {
            return CanPasteIntoCollection<T>() ? target.Paste(ProgramClipboard.Content.Items.Cast<T>().ToList(), index).ToList() : Enumerable.Empty<T>();
        }

        /// <summary>Pastes copies of the copied items into the library as new presentation files; returns them.</summary>
        public static IEnumerable<ProPresenterCue> PasteIntoCollection(Library library, int index) => PasteIntoCollection((IClipboardTarget<ProPresenterCue>)library, index);

        /// <summary>The copied items, when they are of type T.</summary>
        public static IEnumerable<T> GetPasteableItems<T>() => CanPasteIntoCollection<T>() ? ProgramClipboard.Content.Items.Cast<T>().ToList() : Enumerable.Empty<T>();
    }
}
