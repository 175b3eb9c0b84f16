using System.IO;

namespace ProPresenter.DO
{
    public static partial class CommonPaths
    {
        /// <summary>The folder of the stage layouts.</summary>
        public static string Stage => Path.Combine(Base, "Stage");
    }
}
