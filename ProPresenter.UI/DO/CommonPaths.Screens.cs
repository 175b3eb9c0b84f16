using System.IO;

namespace ProPresenter.DO
{
    public static partial class CommonPaths
    {
        /// <summary>The folder of the output configuration (screens, looks, masks).</summary>
        public static string Configuration => Path.Combine(Base, "Configuration");
    }
}
