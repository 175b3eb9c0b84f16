/*
 * Filters library items by text. Items whose file the indexing service has indexed are matched by
 * that service's result for the whole text, and the rest are matched by checking the item's name
 * and slide lyrics for every word of the text, ignoring case. IndexDocuments passes the service
 * every library file and reads the lyrics out of each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.ServiceManager;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.SongSelect;

namespace ProPresenter.DO.Librarian
{
    public partial class LibraryCollection
    {
        /// <summary>The items whose name or slides' text hold every word of the text: through the index for the documents indexed, else by reading them.</summary>
        public IEnumerable<DocumentCue> Search(string text, IEnumerable<DocumentCue> items)
        {
            // For example, "amazing grace" gives the words "amazing" and "grace"; repeated spaces
            // or line breaks leave no empty words.
            var words = text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var index = ServiceManager.GetInstance<IIndexingService>();
            // Null when no indexing service is registered, and then every item goes to the
            // fallback below.
            var found = index?.Search(text).ToHashSet();
            bool matches(DocumentCue item)
            {
                var file = item.DocumentAction.Presentation?.SourceFile?.Path;
                if (file != null && index?.IsIndexed(file) == true)
                {
                    // found is not null here because index is not null.
                    return found.Contains(file);
                }
                // With the words above, an item named "Grace" whose lyrics contain "Amazing"
                // matches, since each word may come from the name or the lyrics.
                var all = item.Name + "\n" + (item.DocumentAction.Presentation == null ? string.Empty : SongSelectConsumer.LyricsOf(item.DocumentAction.Presentation));
                return words.All(w => all.Contains(w, StringComparison.OrdinalIgnoreCase));
            }
            return items.Where(matches).ToList();
        }

        /// <summary>Starts indexing the libraries' documents in the background.</summary>
        private void IndexDocuments()
        {
            // The paths are read lazily, so the service receives them as it enumerates.
            var files = this.SelectMany(l => l).Select(d => d.DocumentAction.Presentation.SourceFile.Path);
            ServiceManager.GetInstance<IIndexingService>()?.Index(files, f => SongSelectConsumer.LyricsOf(PresentationFile.Read(f)));
        }
    }
}
