using System.IO;
using System.Linq;

namespace Pro.Common.IO
{
    /// <summary>Checks a name for a file or folder to be made in a folder.</summary>
    public static class IOValidation
    {
        public const int MaxPathLength = 260;

        /// <summary>Whether name (with extension, which may be null) can name a new file in folder; path is where it would go.</summary>
        public static IOValidationError Validate(string folder, string name, string extension, out string path, out string fileName)
        {
            IOValidationError error;
            path = null;
            fileName = name + extension;
            if (string.IsNullOrWhiteSpace(name))
            {
                error = IOValidationError.NoName;
            }
            else if (name.IndexOfAny(Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|' }).ToArray()) >= 0 || name.Trim('.', ' ').Length == 0)
            {
                error = IOValidationError.InvalidCharacters;
            }
            else
            {
                path = Path.Combine(folder, fileName);
                error = path.Length > MaxPathLength ? IOValidationError.TooLong : IOValidationError.Success;
            }
            return error;
        }
    }
}
