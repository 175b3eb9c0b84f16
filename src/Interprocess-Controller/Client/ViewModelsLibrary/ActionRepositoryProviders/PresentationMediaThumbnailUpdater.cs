/*
 * Refreshes visual media in one presentation whose source file matches a given file name and sits
 * under the media assets path. Path separators are normalized to the platform's own before the
 * path check, so paths stored with alternate separators still match CommonPaths.MediaAssets.
 */
using System.IO;
using Pro.Common.Collections;
using ProPresenter.DO;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;

namespace ProPresenter.ViewModels
{
    public class PresentationMediaThumbnailUpdater : IPresentationMediaThumbnailUpdater
    {
        #region Constructors

        public PresentationMediaThumbnailUpdater(PresentationBase presentation)
        {
            _presentation = presentation;
        }

        #endregion

        #region IMediaThumbnailUpdater

        public void UpdateThumbnail(string mediaFile)
        {
            // A null or empty name returns at once without scanning the presentation.
            if (string.IsNullOrEmpty(mediaFile)) { return; }

            foreach (var media in _presentation.FindMedia().NonNull())
            {
                // Both conditions must hold: the path contains the media assets folder, and the
                // file name equals mediaFile exactly under case-sensitive ==. Media that are not
                // VisualMedia are skipped below.
                if (media.SourceFile.FullPath
                        .Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)
                        .Contains(CommonPaths.MediaAssets) &&
                    mediaFile == media.SourceFile.Filename)
                {
                    if (media is VisualMedia visual) { visual.UpdateSource(media.SourceFile, true); }
                }
            }
        }

        #endregion

        #region Fields

        private readonly PresentationBase _presentation;

        #endregion
    }
}
