/*
 * Static factory that picks an IMediaActionProvider implementation from existing cues, a list of
 * files, or a single media type. The container-based overloads take the presentation from the
 * container only when it is an IDocumentCue and pass null otherwise. The file overload pairs the
 * file provider with a thumbnail updater bound to that presentation.
 */
using System.Collections.Generic;
using System.IO;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;

namespace ProPresenter.ViewModels
{
    public class MediaActionProviderFactory
    {
        public static IMediaActionProvider Create(IEnumerable<MediaCue> mediaCues)
        {
            return new PresentationMediaCueProvider(mediaCues);
        }

        public static IMediaActionProvider Create(IEnumerable<FileInfo> files, IActionRepoContainer repoContainer,
            bool convertToForeground)
        {
            // Example: a container that is not an IDocumentCue gives a null presentation, which is
            // handed on to the PresentationBase overload below.
            return Create(files, (repoContainer as IDocumentCue)?.DocumentAction.Presentation, convertToForeground);
        }

        public static IMediaActionProvider Create(IEnumerable<FileInfo> files, PresentationBase presentation,
            bool convertToForeground)
        {
            return new PresentationMediaFileProvider(files, new PresentationMediaThumbnailUpdater(presentation),
                convertToForeground);
        }

        /// <summary>
        /// The returned provider chooses its file only when GetActions is called, not here.
        /// </summary>
        public static IMediaActionProvider Create(MediaType mediaType, IActionRepoContainer repoContainer,
            bool convertToForeground)
        {
            return new PresentationMediaTypeActionProvider(mediaType,
                (repoContainer as IDocumentCue)?.DocumentAction.Presentation, convertToForeground);
        }
    }
}
