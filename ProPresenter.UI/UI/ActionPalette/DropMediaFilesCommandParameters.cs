using System.Collections.Generic;
using System.IO;
using Pro.Common.Components;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ActionPalette
{
    /// <summary>Media files (or one from the web) dropped on a slide.</summary>
    public class DropMediaFilesCommandParameters
    {
        public IRemoteFile RemoteFile { get; set; }
        public IEnumerable<FileInfo> Files { get; set; }
        public SlideCue TargetItem { get; set; }
        public bool DroppedBefore { get; set; }
        public bool DroppedOutside { get; set; }
    }
}
