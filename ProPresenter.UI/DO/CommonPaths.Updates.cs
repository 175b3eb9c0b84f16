using System.IO;

namespace ProPresenter.DO
{
    public static partial class CommonPaths
    {
        /// <summary>Where downloaded update installers wait until the program quits.</summary>
        public static string Updates => Path.Combine(Base, "Updates");
    }
}
