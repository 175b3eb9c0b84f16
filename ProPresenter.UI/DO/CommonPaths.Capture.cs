using System;
using System.IO;

namespace ProPresenter.DO
{
    public static partial class CommonPaths
    {
        public static string DesktopFolder => Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

        public static string VideosFolder => Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);

        /// <summary>Where the Resi segments of a stream wait to be uploaded.</summary>
        public static string DefaultResiTemp => Path.Combine(Base, "Resi Temp");

        /// <summary>Where the Resi plugin is installed.</summary>
        public static string ResiPlugin => Path.Combine(Base, "Resi Plugin");
    }
}
