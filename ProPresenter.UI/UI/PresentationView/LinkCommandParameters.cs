using System.Collections.Generic;
using System.IO;
using Pro.Common.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;

namespace ProPresenter.UI.PresentationView
{
    /// <summary>What a placeholder is linked to: a presentation, media, files or a SongSelect song.</summary>
    public class LinkCommandParameters
    {
        public LinkCommandParameters()
        {
        }

        public LinkCommandParameters(ProPresenterCue targetCue, IEnumerable<FileInfo> files)
        {
            TargetCue = targetCue;
            Files = files;
        }

        public ProPresenterCue TargetCue { get; set; }
        public PresentationBase Presentation { get; set; }
        public MediaBase Media { get; set; }
        public IEnumerable<FileInfo> Files { get; set; }
        public IRemoteFile RemoteFile { get; set; }
        public object SongSelectResult { get; set; }
    }
}
