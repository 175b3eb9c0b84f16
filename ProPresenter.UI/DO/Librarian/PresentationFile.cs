/*
 * Turns a presentation into the JSON text of a file and back, then points its SourceFile at that
 * file.
 */
using System.IO;
using System.Text.Json;
using Pro.Common.FileSystem;
using ProPresenter.DO.Presentation;
using Pro.DO.Storage;

namespace ProPresenter.DO.Librarian
{
    /// <summary>The file form of a presentation: its JSON in a .pro file.</summary>
    public static class PresentationFile
    {
        public const string Extension = ".pro";

        public static CustomPresentation Read(string path)
        {
            var presentation = JsonSerializer.Deserialize<CustomPresentation>(File.ReadAllText(path));
            presentation.SourceFile = new RelativePath(path);
            return presentation;
        }

        public static void Write(PresentationBase presentation, string path)
        {
            // Makes the folder first so that writing into a new folder doesn't fail.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A MultiTracksPresentation is written as a CustomPresentation, the type Read gives
            // back.
            File.WriteAllText(path, JsonSerializer.Serialize(presentation, presentation is MultiTracksPresentation ? typeof(CustomPresentation) : presentation.GetType()));
            presentation.SourceFile = new RelativePath(path);
        }
    }
}
