using ProPresenter.DO.Slide.Custom.Elements;
using Pro.Common.Mathematics;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Logging;

namespace ProPresenter.DO.Themes
{
    /// <summary>The themes, one JSON file each in the themes folder; a plain default one when there is none.</summary>
    public class ThemeCollection : ObservableCollection<Theme>
    {
        public const string DefaultThemeName = "Default";

        public ThemeCollection(string folder)
        {
            if (Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder, "*.json").OrderBy(f => f))
                {
                    try
                    {
                        Add(JsonSerializer.Deserialize<Theme>(File.ReadAllText(file)));
                    }
                    catch (Exception ex)
                    {
                        Log.Warning("Could not read theme {0}: {1}", file, ex.Message);
                    }
                }
            }
            if (Count == 0)
            {
                Add(new Theme { Name = DefaultThemeName, Slides = { new TemplateSlide { Name = DefaultThemeName } } });
            }
        }

        /// <summary>The theme named Default, or else the first.</summary>
        public Theme DefaultTheme => this.FirstOrDefault(t => t.Name == DefaultThemeName) ?? this.First();

        public const string DefaultBibleThemeName = "Bible";

        /// <summary>The theme named Bible; made (a slide with a Verse and a Reference text element) when there is none.</summary>
        public Theme DefaultBibleTheme
        {
            get
            {
                var theme = this.FirstOrDefault(t => t.Name == DefaultBibleThemeName);
                if (theme == null)
                {
                    var slide = new TemplateSlide { Name = DefaultBibleThemeName };
                    slide.Elements.Add(new ClosedBezierPath { Name = "Verse", Position = new Vector2<double>(100, 100), Size = new Vector2<double>(1720, 760) });
                    slide.Elements.Add(new ClosedBezierPath { Name = "Reference", Position = new Vector2<double>(100, 900), Size = new Vector2<double>(1720, 100) });
                    theme = new Theme { Name = DefaultBibleThemeName, Slides = { slide } };
                    Add(theme);
                }
                return theme;
            }
        }

        /// <summary>The template slide of the ID, else of the name; null when none.</summary>
        public TemplateSlide FindTemplate(Guid id, string name)
        {
            var slides = this.SelectMany(t => t.Slides).ToList();
            return slides.FirstOrDefault(s => s.ID == id) ?? (string.IsNullOrEmpty(name) ? null : slides.FirstOrDefault(s => s.Name == name));
        }

        /// <summary>The template slide of the ID; null when none has it.</summary>
        public TemplateSlide FindTemplate(Guid id) => FindTemplate(id, null);
    }
}
