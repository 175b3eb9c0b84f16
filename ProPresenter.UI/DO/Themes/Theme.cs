using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.Themes
{
    /// <summary>A named set of template slides, kept as a folder (its slides in Theme.json, its media in Assets).</summary>
    public class Theme : IEnumerable<TemplateSlide>
    {
        public const string FileName = "Theme.json";

        private string _name;

        public Guid ID { get; set; } = Guid.NewGuid();

        /// <summary>The theme's name; renaming moves its folder.</summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                if (Folder == null)
                {
                    return;
                }
                var folder = Path.Combine(Path.GetDirectoryName(Folder), value);
                if (Directory.Exists(Folder) && !string.Equals(folder, Folder, StringComparison.OrdinalIgnoreCase))
                {
                    Directory.Move(Folder, folder);
                }
                Folder = folder;
                Save();
            }
        }

        public List<TemplateSlide> Slides { get; set; } = new List<TemplateSlide>();

        /// <summary>The theme's folder; null while the theme belongs to no collection.</summary>
        public string Folder { get; set; }

        public IEnumerator<TemplateSlide> GetEnumerator() => Slides.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public TemplateSlide this[int index] => Slides[index];

        /// <summary>The folder of the media the theme's slides fill with.</summary>
        public string GetAssetPath() => Path.Combine(Folder, "Assets");

        /// <summary>Adds a blank template slide.</summary>
        public void Add()
        {
            Slides.Add(new TemplateSlide { Name = NextSlideName() });
            Save();
        }

        /// <summary>Adds template slides made from copies of the slides.</summary>
        public void Add(IEnumerable<CustomSlide> slides)
        {
            foreach (var slide in slides)
            {
                var template = JsonSerializer.Deserialize<TemplateSlide>(JsonSerializer.Serialize(slide, slide.GetType()));
                template.ID = Guid.NewGuid();
                template.Name = (slide as TemplateSlide)?.Name ?? NextSlideName();
                Slides.Add(template);
            }
            Save();
        }

        public void Clear()
        {
            Slides.Clear();
            Save();
        }

        /// <summary>Writes the theme's slides into its folder.</summary>
        public void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, FileName), ToJson());
        }

        /// <summary>The theme's document (its ID and slides; the name is the folder's).</summary>
        public string ToJson() => JsonSerializer.Serialize(new Document { ID = ID, Slides = Slides });

        /// <summary>Reads the theme of a folder.</summary>
        public static Theme Load(string folder)
        {
            var document = JsonSerializer.Deserialize<Document>(File.ReadAllText(Path.Combine(folder, FileName)));
            return new Theme { ID = document.ID, Name = Path.GetFileName(folder), Slides = document.Slides ?? new List<TemplateSlide>(), Folder = folder };
        }

        private string NextSlideName() => "Slide " + (Slides.Count + 1);

        private class Document
        {
            public Guid ID { get; set; }

            public List<TemplateSlide> Slides { get; set; }
        }
    }
}
