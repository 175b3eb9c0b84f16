/*
 * File dialog filter strings, each a display name and a pattern separated by a bar.
 */
namespace Pro.Common.FileSystem
{
    public static partial class FileFilters
    {
        public static string ProPlaylistFilter => "ProPresenter Playlist|*.proPlaylist";

        public static string ProPresentationBundleFilter => "ProPresenter Bundle|*.proBundle";

        public static string AllTextFilter => "Text|*.txt";
    }
}
