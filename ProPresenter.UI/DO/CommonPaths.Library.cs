using System.IO;

namespace ProPresenter.DO
{
    public static partial class CommonPaths
    {
        /// <summary>One folder per library, holding its presentation files.</summary>
        public static string Libraries => Path.Combine(Base, "Libraries");

        public static string Playlists => Path.Combine(Base, "Playlists");
    }
}
