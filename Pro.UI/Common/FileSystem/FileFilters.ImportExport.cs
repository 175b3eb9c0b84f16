/*
 * Adds the PowerPoint extensions and the dialog filters for importing presentations, playlists and
 * text, for PowerPoint files and for visual media.
 */
using System.Linq;

namespace Pro.Common.FileSystem
{
    public static partial class FileFilters
    {
        public static readonly string[] PowerPointExtensions = { ".ppt", ".pptx", ".pps", ".ppsx" };

        /// <summary>What File > Import takes: presentations, bundles, playlists and text.</summary>
        public static string ImportableFileFilter => "ProPresenter and text files|*.pro;*.proBundle;*.proPlaylist;*.txt|All files|*.*";

        public static string AllPowerPointFilter => "PowerPoint|" + string.Join(";", PowerPointExtensions.Select(e => "*" + e));

        /// <summary>
        /// The same string as VisualFilter: images and videos under one "Media" entry.
        /// </summary>
        public static string VisualOnlyFilter => VisualFilter;
    }
}
