using System.IO;

namespace Pro.DO.Storage
{
    public static class FileStorage
    {
        /// <summary>Copies a file into a folder under a name not yet taken there; returns the new path.</summary>
        public static string CopyInto(string file, string folder)
        {
            Directory.CreateDirectory(folder);
            var name = Path.GetFileNameWithoutExtension(file);
            var extension = Path.GetExtension(file);
            var target = Path.Combine(folder, name + extension);
            for (var i = 2; File.Exists(target); i++)
            {
                target = Path.Combine(folder, $"{name} {i}{extension}");
            }
            File.Copy(file, target);
            return target;
        }
    }
}
