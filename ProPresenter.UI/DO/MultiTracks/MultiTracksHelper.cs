/*
 * Turns a MultiTracks song into a library presentation: the service supplies the lyrics, sections
 * become groups of slides, and the result is licensed, sized, added to the library and, for a
 * library playlist, to the playlist. The keyed import runs the plain one, then stamps the key and
 * writes the presentation again.
 */
using System;
using System.Linq;
using Pro.Common.Mathematics;
using Pro.Localization;
using ProPresenter.DO.Chords;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using System.Collections.Generic;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.MultiTracks
{
    public static class MultiTracksHelper
    {
        /// <summary>Imports the song in the key (with its chords) as a presentation of the library, and adds it to the playlist.</summary>
        public static DocumentCue Import(MultiTracksConsumer consumer, MultiTracksSearchResult result, Key key, int linesPerSlide, TemplateSlide template,
            Vector2<double> size, string name, Library library, IPlaylist<ProPresenterCue> playlist, Action<string, ImportProcess> completed, Action<string> error)
        {
            var item = Import(consumer, result, linesPerSlide, template, size, name, library, playlist, completed, error);
            if (item?.DocumentAction.Presentation is MultiTracksPresentation presentation)
            {
                presentation.Key = key;
                // The presentation was added to the library before the key was set, so it is
                // queued and committed again to store the key.
                library.QueueWrite(item);
                library.CommitAllInWriteQueue();
            }
            return item;
        }

        /// <summary>Imports the song's lyrics as a presentation of the library; a name the library has already is refused.</summary>
        public static DocumentCue Import(MultiTracksConsumer consumer, MultiTracksSearchResult result, int linesPerSlide, TemplateSlide template,
            Vector2<double> size, string name, Library library, IPlaylist<ProPresenterCue> playlist, Action<string, ImportProcess> completed, Action<string> error)
        {
            // Checked before any service call, so a taken name costs nothing.
            if (library.DoesPresentationExist(name))
            {
                error?.Invoke(LocalizedStrings.Get("PRESENTATION_MULTITRACKS_NAME_EXISTS_message", name));
                return null;
            }
            var sections = consumer.GetLyrics(result);
            // Null lyrics mean signed out; nothing is added.
            if (sections == null)
            {
                error?.Invoke(LocalizedStrings.Get("PRESENTATION_MULTITRACKS_ERROR_DIALOG_Title"));
                return null;
            }
            var presentation = CreatePresentation(name, sections, linesPerSlide, template);
            presentation.SongID = result.ID;
            // Needs SongID set first, since the licence state is looked up by it.
            consumer.RefreshAuthorization(presentation, false, null, null);
            // Resizes only when both sides are positive; a zero size keeps the size the slides
            // were built with.
            if (size.X > 0 && size.Y > 0)
            {
                presentation.ChangeSize(size);
            }
            var item = library.Add(presentation);
            (playlist as LibraryPlaylistBase)?.AddPresentationItem(item);
            completed?.Invoke(library.PathOf(presentation.Name), new ImportProcess(Enumerable.Empty<IImportRequest>()) { SelectedLibrary = library });
            return item;
        }
    
        /// <summary>A presentation with a group per section and a slide per linesPerSlide lines (the whole section when 0).</summary>
        private static MultiTracksPresentation CreatePresentation(string name, IEnumerable<KeyValuePair<string, List<string>>> sections, int linesPerSlide, TemplateSlide template)
        {
            var presentation = new MultiTracksPresentation { Name = name, Template = template };
            foreach (var section in sections)
            {
                presentation.ArrangementGroups.Add(new CueGroup { Name = section.Key });
                // Slide size in lines: 10 lines at 4 give slides of 4, 4 and 2; 0 puts all 10 on
                // one slide, and an empty section keeps its group with no slides.
                var size = linesPerSlide > 0 ? linesPerSlide : Math.Max(1, section.Value.Count);
                for (var i = 0; i < section.Value.Count; i += size)
                {
                    // Slides take the template's size, else the presentation's.
                    var slide = new CustomSlide { Size = template?.Size ?? presentation.Size };
                    // Lines join with CR LF into one text element filling the slide.
                    slide.Elements.Add(new TextElement { Size = slide.Size, Text = new ElementText(string.Join("\r\n", section.Value.Skip(i).Take(size))) });
                    // Each slide cue is named after its section.
                    presentation.InsertCues(new[] { new SlideCue { Name = section.Key, SlideAction = { Slide = slide } } }, null, false);
                }
            }
            return presentation;
        }
    }
}
