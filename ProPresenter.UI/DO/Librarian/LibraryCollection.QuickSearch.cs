using System;
using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Cues;
using ProPresenter.DO.SongSelect;

namespace ProPresenter.DO.Librarian
{
    public partial class LibraryCollection
    {
        /// <summary>The items whose name or slides' text hold every word of the text.</summary>
        public IEnumerable<DocumentCue> Search(string text, IEnumerable<DocumentCue> items)
        {
            var words = text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            bool matches(DocumentCue item)
            {
                var all = item.Name + "\n" + (item.DocumentAction.Presentation == null ? string.Empty : SongSelectConsumer.LyricsOf(item.DocumentAction.Presentation));
                return words.All(w => all.Contains(w, StringComparison.OrdinalIgnoreCase));
            }
            return items.Where(matches).ToList();
        }
    }
}
