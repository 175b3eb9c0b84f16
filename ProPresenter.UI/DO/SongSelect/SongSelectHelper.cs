using System;
using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.SongSelect
{
    public static class SongSelectHelper
    {
        /// <summary>Imports the song as a new presentation of the selected library; completed gets its file.</summary>
        public static DocumentCue Import(SongSelectConsumer consumer, SongSelectSearchResult result, Action<string, ImportProcess> completed = null)
        {
            var sections = consumer.GetLyrics(result);
            if (sections == null)
            {
                return null;
            }
            var settings = Preferences.App.Settings;
            var library = DataVault.LibraryCollection.FirstOrDefault(l => l.Name == settings.SelectedLibraryName) ?? DataVault.LibraryCollection.First();
            var presentation = CreatePresentation<CustomPresentation>(result.Title, sections, settings.LinesPerSlide, null);
            var item = library.Add(presentation);
            SongSelectImportEvent.Publish(false, false, settings.BreakMode.ToString(), settings.LinesPerSlide, 1);
            completed?.Invoke(library.PathOf(presentation.Name), new ImportProcess(Enumerable.Empty<IImportRequest>()));
            return item;
        }

        /// <summary>A presentation with a group per section and a slide per linesPerSlide lines (the whole section when 0).</summary>
        public static T CreatePresentation<T>(string name, IEnumerable<KeyValuePair<string, List<string>>> sections, int linesPerSlide, TemplateSlide template) where T : CustomPresentation, new()
        {
            var presentation = new T { Name = name, Template = template };
            foreach (var section in sections)
            {
                var group = new CueGroup { Name = section.Key };
                var size = linesPerSlide > 0 ? linesPerSlide : Math.Max(1, section.Value.Count);
                for (var i = 0; i < section.Value.Count; i += size)
                {
                    var slide = new CustomSlide { Size = template?.Size ?? presentation.Size };
                    slide.Elements.Add(new TextElement { Size = slide.Size, Text = new ElementText(string.Join("\r\n", section.Value.Skip(i).Take(size))) });
                    group.Cues.Add(new SlideCue { Name = section.Key, SlideAction = { Slide = slide }, ParentPresentation = presentation });
                }
                presentation.ArrangementGroups.Add(group);
            }
            return presentation;
        }
    }
}
