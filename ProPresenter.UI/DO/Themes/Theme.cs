using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Collections;
using Pro.Editor;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.Themes
{
    /// <summary>A named set of template slides, kept as a folder (its slides in Theme.json, its media in Assets), saved on each change.</summary>
    public class Theme : ReversibleObservableCollection<TemplateSlide>, ICutPasteCollection<TemplateSlide>, IClipboardTarget<TemplateSlide>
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
                var old = _name;
                if (old == value)
                {
                    return;
                }
                var folder = Folder == null ? null : Path.Combine(Path.GetDirectoryName(Folder), value);
                if (folder != null && Directory.Exists(Folder) && !string.Equals(folder, Folder, StringComparison.OrdinalIgnoreCase))
                {
                    Directory.Move(Folder, folder);
                }
                Folder = folder;
                _name = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Name)));
                if (Folder == null)
                {
                    return;
                }
                UndoStack.Record(() => Name = old, () => Name = value);
                Save();
            }
        }

        public IList<TemplateSlide> Slides => this;

        /// <summary>The theme's folder; null while the theme belongs to no collection.</summary>
        public string Folder { get; set; }

        public Theme()
        {
            CollectionChanged += (s, e) => Save();
            UndoStack.Changed += Save;
        }

        /// <summary>The folder of the media the theme's slides fill with.</summary>
        public string GetAssetPath() => Path.Combine(Folder, "Assets");

        /// <summary>Adds a blank template slide.</summary>
        public void Add()
        {
            Add(new TemplateSlide());
        }

        /// <summary>Adds template slides made from copies of the slides.</summary>
        public void Add(IEnumerable<CustomSlide> slides)
        {
            slides.ToList().ForEach(s => Add(new TemplateSlide(s, true)));
        }

        /// <summary>Pastes copies of the templates, with IDs of their own, at the index.</summary>
        public IEnumerable<TemplateSlide> Paste(IEnumerable<TemplateSlide> data, int index) => this.PasteCopies(data, index);

        /// <summary>A template without a name is named after its place.</summary>
        protected override void InsertItem(int index, TemplateSlide item)
        {
            item.Name ??= NextSlideName();
            base.InsertItem(index, item);
        }

        /// <summary>Removes the templates, but never the theme's last one.</summary>
        public void Remove(IEnumerable<TemplateSlide> templates)
        {
            foreach (var template in templates.ToList().Where(t => Count > 1))
            {
                Remove(template);
            }
        }

        /// <summary>Writes the theme's slides into its folder, once it has one.</summary>
        public void Save()
        {
            if (Folder == null)
            {
                return;
            }
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, FileName), ToJson());
        }

        /// <summary>The theme's document (its ID and slides; the name is the folder's).</summary>
        public string ToJson() => JsonSerializer.Serialize(new Document { ID = ID, Slides = this.ToList() });

        /// <summary>Reads the theme of a folder.</summary>
        public static Theme Load(string folder)
        {
            var document = JsonSerializer.Deserialize<Document>(File.ReadAllText(Path.Combine(folder, FileName)));
            var theme = new Theme { ID = document.ID, Name = Path.GetFileName(folder) };
            document.Slides?.ForEach(theme.Add);
            theme.Folder = folder;
            return theme;
        }

        private string NextSlideName() => "Slide " + (Count + 1);

        private class Document
        {
            public Guid ID { get; set; }

            public List<TemplateSlide> Slides { get; set; }
        }
    }
}
