using System.IO;

namespace ProPresenter.DO
{
    public static partial class CommonPaths
    {
        public static string Stage => Path.Combine(Base, "Stage");

        /// <summary>Where the output configuration (screens and what they show) is kept.</summary>
        public static string Configuration => Path.Combine(Base, "Configuration");
    }
}
