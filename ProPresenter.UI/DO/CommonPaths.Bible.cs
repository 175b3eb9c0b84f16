using System.IO;

namespace ProPresenter.DO
{
    public static partial class CommonPaths
    {
        /// <summary>The installed Bibles, one file each.</summary>
        public static string Bibles => Path.Combine(Base, "Bibles");
    }
}
