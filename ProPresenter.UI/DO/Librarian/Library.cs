using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.FileSystem;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.Librarian
{
    /// <summary>A library: a folder of presentation files under CommonPaths.Libraries, one item per file.</summary>
    public class Library : ObservableCollection<DocumentCue>
    {
        public Library(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Folder => Path.Combine(CommonPaths.Libraries, Name);

        /// <summary>Writes the presentation into the library (under a free name when its name is taken) and adds its item.</summary>
        public DocumentCue Add(PresentationBase presentation)
        {
            var name = FileHelper.SanitizeFilename(presentation.Name, "_");
            for (var i = 2; this.Any(d => d.Name == name) || File.Exists(PathOf(name)); i++)
            {
                name = $"{FileHelper.SanitizeFilename(presentation.Name, "_")} {i}";
            }
            presentation.Name = name;
            Directory.CreateDirectory(Folder);
            File.WriteAllText(PathOf(name), JsonSerializer.Serialize(presentation, presentation.GetType()));
            var item = new DocumentCue(presentation);
            Add(item);
            return item;
        }

        private string PathOf(string name) => Path.Combine(Folder, name + ".json");
    }
}
