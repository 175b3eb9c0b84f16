using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.FileSystem;
using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.Librarian
{
    /// <summary>A library: a folder of presentation files.</summary>
    public class Library
    {
        public Library(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; }

        public string Name => Path.GetFileName(Folder);

        public ObservableCollection<PresentationBase> Presentations { get; } = new ObservableCollection<PresentationBase>();

        /// <summary>Saves the presentation into the library's folder under a name of its own; returns it.</summary>
        public PresentationBase Add(PresentationBase presentation)
        {
            var name = FileHelper.SanitizeFilename(presentation.Name, "_");
            var taken = Presentations.Select(p => p.Name).ToList();
            for (var i = 2; taken.Contains(name) || File.Exists(PathOf(name)); i++)
            {
                name = $"{FileHelper.SanitizeFilename(presentation.Name, "_")} {i}";
            }
            presentation.Name = name;
            Directory.CreateDirectory(Folder);
            File.WriteAllText(PathOf(name), JsonSerializer.Serialize(presentation, presentation.GetType()));
            Presentations.Add(presentation);
            return presentation;
        }

        private string PathOf(string name) => Path.Combine(Folder, name + ".json");
    }
}
