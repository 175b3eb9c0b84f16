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

        /// <summary>The template slide of the ID, in any theme; null when none has it.</summary>
        public TemplateSlide FindTemplate(Guid id) => this.SelectMany(t => t).FirstOrDefault(s => s.ID == id);
    }
}
