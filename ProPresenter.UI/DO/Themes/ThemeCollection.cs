using ProPresenter.DO.Slide.Custom.Elements;
using Pro.Common.Mathematics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Logging;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.Themes
{
    /// <summary>The themes, one folder each in the themes folder; a plain default one when there is none.</summary>
    public partial class ThemeCollection : ObservableCollection<Theme>
    {
        public const string DefaultThemeName = "Default";

        private string _folder;

        public ThemeCollection(string folder)
        {
            Load(folder);
        }

        /// <summary>Reads the themes of the folder, one subfolder each; a default one when there is none.</summary>
        public void Load(string folder)
        {
            _folder = folder;
            Clear();
            if (Directory.Exists(folder))
            {
                foreach (var themeFolder in Directory.GetDirectories(folder).Where(f => File.Exists(Path.Combine(f, Theme.FileName))).OrderBy(f => f))
                {
                    try
                    {
                        Add(Theme.Load(themeFolder));
                    }
                    catch (Exception ex)
                    {
                        Log.Warning("Could not read theme {0}: {1}", themeFolder, ex.Message);
                    }
                }
            }
            if (Count == 0)
            {
                Add(Create(DefaultThemeName, new TemplateSlide { Name = DefaultThemeName }));
            }
        }

        public new event PropertyChangedEventHandler PropertyChanged
        {
            add => base.PropertyChanged += value;
            remove => base.PropertyChanged -= value;
        }

        /// <summary>Whether a theme of the name (in any case) is there or its folder is taken.</summary>
        public bool DoesThemeExist(string name) =>
            this.Any(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)) || Directory.Exists(Path.Combine(_folder, name));

        /// <summary>Adds and saves a theme of the name: template slides made from the slides, or one blank slide.</summary>
        public void Add(string name, IEnumerable<CustomSlide> slides = null)
        {
            var theme = Create(name);
            if (slides != null && slides.Any())
            {
                theme.Add(slides);
            }
            else
            {
                theme.Add();
            }
            Add(theme);
        }

        /// <summary>Removes the theme and deletes its folder.</summary>
        protected override void RemoveItem(int index)
        {
            var folder = this[index].Folder;
            base.RemoveItem(index);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        private Theme Create(string name, params TemplateSlide[] slides)
        {
            var theme = new Theme { Name = name };
            slides.ToList().ForEach(theme.Add);
            theme.Folder = Path.Combine(_folder, name);
            return theme;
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
                    theme = Create(DefaultBibleThemeName, slide);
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
