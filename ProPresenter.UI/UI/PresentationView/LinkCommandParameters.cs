/*
 * Holds a placeholder cue plus whichever link source a caller sets. The constructors fill the cue
 * and optionally a presentation or file list. Media, a remote file or a SongSelect result are
 * assigned through properties afterwards.
 */
using System.Collections.Generic;
using System.IO;
using Pro.Common.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.SongSelect;

namespace ProPresenter.UI.PresentationView
{
    /// <summary>What a placeholder item is to be linked to: a presentation, media, files, a remote file or a SongSelect song.</summary>
    public class LinkCommandParameters
    {
        public LinkCommandParameters(ProPresenterCue targetCue)
        {
            TargetCue = targetCue;
        }

        public LinkCommandParameters(ProPresenterCue targetCue, PresentationBase presentation)
            : this(targetCue)
        {
            Presentation = presentation;
        }

        public LinkCommandParameters(ProPresenterCue targetCue, IEnumerable<FileInfo> files)
            : this(targetCue)
        {
            Files = files;
        }

        /// <summary>
        /// Fixed at construction; the other sources are settable and stay null unless assigned.
        /// </summary>
        public ProPresenterCue TargetCue { get; }

        public PresentationBase Presentation { get; set; }

        public MediaBase Media { get; set; }

        public IEnumerable<FileInfo> Files { get; set; }

        public RemoteFile RemoteFile { get; set; }

        public SongSelectSearchResult SongSelectResult { get; set; }
    }
}
