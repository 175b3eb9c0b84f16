/*
 * Produces media actions for one media type, asking the user for a file when the type needs one.
 * Video and image sequence use the visual file filter, and audio uses the audio filter. The chosen
 * file is turned into actions through the file-based factory overload, with the stored
 * presentation and foreground flag. Live video needs no file and yields a single new action. A
 * cancelled dialog or any other type yields an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pro.Common.Collections;
using Pro.Common.FileSystem;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using Pro.UI.Utility;

namespace ProPresenter.ViewModels
{
    public class PresentationMediaTypeActionProvider : IMediaActionProvider
    {
        #region Constructors

        public PresentationMediaTypeActionProvider(MediaType mediaType, PresentationBase presentation,
            bool convertToForeground, Func<FileInfo> selectFile = null)
        {
            _mediaType = mediaType;
            _presentation = presentation;
            _convertToForeground = convertToForeground;
            // A caller-supplied selector replaces the dialog, so a file can be chosen without UI;
            // the default is the SelectFile method below.
            _selectFile = selectFile ?? SelectFile;
        }

        #endregion

        #region Private Functions

        private FileInfo SelectFile()
        {
            string fileName;
            switch (_mediaType)
            {
                case MediaType.Video:
                case MediaType.ImageSequence:
                    // If DialogHelper.SelectFile returns false, control breaks out of the switch
                    // and the method returns null.
                    if (DialogHelper.SelectFile(out fileName, FileFilters.VisualFilter)) { return new FileInfo(fileName); }
                    break;
                case MediaType.Audio:
                    if (DialogHelper.SelectFile(out fileName, FileFilters.AudioFilter)) { return new FileInfo(fileName); }
                    break;
                // GetActions calls the selector only for video, image sequence and audio, so it
                // never reaches this branch.
                default:
                    throw new NotSupportedException("Unknown media type");
            }

            return null;
        }

        #endregion

        #region IMediaActionProvider

        /// <summary>
        /// GetActions is not an iterator: the dialog opens when GetActions is called, not when the
        /// result is enumerated.
        /// </summary>
        public IEnumerable<MediaAction> GetActions()
        {
            switch (_mediaType)
            {
                case MediaType.Video:
                case MediaType.ImageSequence:
                case MediaType.Audio:
                    var file = _selectFile();
                    if (file != null)
                    {
                        return MediaActionProviderFactory.Create(file.ToEnumerable(), _presentation, _convertToForeground).GetActions();
                    }

                    break;
                case MediaType.LiveVideo:
                    return new MediaAction(new LiveVideoMedia()).ToEnumerable();
            }

            // This is reached when no file was chosen, or for any media type besides the four
            // handled above.
            return Array.Empty<MediaAction>();
        }

        public IEnumerable<(string group, IEnumerable<MediaAction> actions)> GetGroupedActions()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Fields

        private readonly MediaType _mediaType;
        private readonly PresentationBase _presentation;
        private readonly bool _convertToForeground;
        private Func<FileInfo> _selectFile;

        #endregion
    }
}
