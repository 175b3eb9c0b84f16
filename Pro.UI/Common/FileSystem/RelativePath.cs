using System;

namespace Pro.Common.FileSystem
{
    /// <summary>A document's path; two are equal when they name the same file.</summary>
    public class RelativePath : IEquatable<RelativePath>
    {
        public RelativePath(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string FullPath => System.IO.Path.GetFullPath(Path);

        public bool Equals(RelativePath other) => other != null && string.Equals(FullPath, other.FullPath, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => Equals(obj as RelativePath);

        public override int GetHashCode() => FullPath.ToLowerInvariant().GetHashCode();

        public override string ToString() => Path;

        public static explicit operator string(RelativePath path) => path?.Path;
    }
}
