/*
 * Media asset and prop folders, rebuilt from Base on each read.
 */
using System.IO;

namespace ProPresenter.DO
{
    public static partial class CommonPaths
    {
        public static string MediaAssets => Path.Combine(Base, "Media", "Assets");

        public static string Props => Path.Combine(Base, "Props");
    }
}
