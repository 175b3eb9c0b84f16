using System;
using System.IO;

namespace Pro.DO.Storage
{
    /// <summary>The path of a file or a folder on this machine.</summary>
    public class RelativePath : IEquatable<RelativePath>
    {
        public static RelativePath Empty { get; } = new RelativePath();

        public RelativePath()
            : this(string.Empty, false)
        {
        }

        public RelativePath(string path)
            : this(path, false)
        {
        }

        /// <param name="path">The full path.</param>
        /// <param name="isFolder">Whether the path names a folder rather than a file.</param>
        public RelativePath(string path, bool isFolder)
        {
            Path = path ?? string.Empty;
            IsFolder = isFolder;
        }

        public string Path { get; }

        public bool IsFolder { get; }

        public bool IsEmpty => Path.Length == 0;

        /// <summary>Whether the folder or file exists.</summary>
        public bool IsValid => !IsEmpty && (IsFolder ? Directory.Exists(Path) : File.Exists(Path));

        /// <summary>The form the native core takes: the full path.</summary>
        public string Serialize() => Path;

        public bool Equals(RelativePath other) => other is not null && string.Equals(Path, other.Path, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => Equals(obj as RelativePath);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Path);

        public override string ToString() => Path;

        public static bool operator ==(RelativePath a, RelativePath b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(RelativePath a, RelativePath b) => !(a == b);

        public static implicit operator string(RelativePath path) => path?.Path;

        public static explicit operator RelativePath(string path) => path == null ? null : new RelativePath(path);
    
        /// <summary>The file's name with its extension.</summary>
        public string Filename => System.IO.Path.GetFileName(Path);

        /// <summary>The file's name without its extension.</summary>
        public string Name => System.IO.Path.GetFileNameWithoutExtension(Path);
    }
}
