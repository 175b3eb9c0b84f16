using System;
using System.IO;

namespace Pro.Common.FileSystem
{
    public static class PermissionChecker
    {
        /// <summary>True when a file can be written, read back and deleted in the folder.</summary>
        public static bool HasReadWritePermission(string folder)
        {
            var probe = Path.Combine(folder, $".permission-{Guid.NewGuid():N}");
            try
            {
                File.WriteAllText(probe, "x");
                var ok = File.ReadAllText(probe) == "x";
                File.Delete(probe);
                return ok;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
