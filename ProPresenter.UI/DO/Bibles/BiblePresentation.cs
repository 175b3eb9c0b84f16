/*
 * Builds and holds the slides of one Bible passage. UpdateSlides looks up the verses in the
 * primary Bible and splits them into slides, and MakeSlide fills a copy of the template's elements
 * with each loaded translation's text. The cues reach ArrangementGroups through SetSlides and
 * SetGroups as one undo step. ApplyGroups then ties every cue to the presentation's undo stack and
 * rebuilds the default arrangement. UpdateSlides also keeps the references, options and primary
 * abbreviation, and NavigateVerse reuses them to step to the neighbouring passage of the same
 * length.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Windows.Threading;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Bibles
{
    /// <summary>The slides of a Bible passage, one group named by its reference, made from the active template.</summary>
    public class BiblePresentation : PresentationBase
    {
        public BiblePresentation(TemplateSlide activeTemplate)
        {
            ActiveTemplate = activeTemplate;
        }

        /// <summary>The template slide the passage's slides are made from.</summary>
        public TemplateSlide ActiveTemplate { get; set; }

        /// <summary>
        /// Makes the slides of the passage from start to end: a slide per verse (BreakOnNewVerse) or one for all,
        /// each translation of the Bible settings in its template elements (the primary one in the Verse and
        /// Reference elements when it has none). Reports progress; when cancelled the old slides stay.
        /// The new slides are set on the thread of the dispatcher (a WPF Dispatcher; at once without one).
        /// </summary>
        public void UpdateSlides(object dispatcher, BibleReference start, BibleReference end, string referenceText, LoadedBibleCollection bibles,
            BibleSlideDisplayOptions options, string primaryAbbreviation, Action<bool, double> progress, Func<bool> isCancelled)
        {
            (StartReference, EndReference, _options, _primaryAbbreviation) = (start, end, options, primaryAbbreviation);
            // If the primary Bible is not loaded the passage is empty, so no slides are made.
            var primary = bibles.GetLoadedBible(primaryAbbreviation);
            var passage = primary?.GetVerseContentRange(start, end).Select(v => v.Reference).ToList() ?? new List<BibleReference>();
            // Per verse, three verses give three one-verse slides; otherwise all the verses share
            // one slide.
            var slides = options.BreakOnNewVerse ? passage.Select(r => new List<BibleReference> { r }).ToList() : new List<List<BibleReference>> { passage };
            // Drops the single empty list that an empty passage leaves, so every slide has at
            // least one verse, which MakeSlide needs for First and Last.
            slides.RemoveAll(s => s.Count == 0);
            // Pairs each translation in the settings with its loaded Bible and marks the primary
            // one; translations that are not loaded are left out.
            var translations = BibleSettings.Settings.BibleSearchTranslations.All
                .Select(t => (Translation: t, Bible: bibles.GetLoadedBible(t.Abbreviation), IsPrimary: t == BibleSettings.Settings.BibleSearchTranslations.PrimaryTranslation))
                .Where(t => t.Bible != null)
                .ToList();

            var cues = new List<SlideCue>();
            for (var i = 0; i < slides.Count; i++)
            {
                // Checked before each slide. On cancel, the done flag is reported with the share
                // finished, e.g. 2 of 5 gives 0.4, and returning before SetSlides leaves the old
                // slides in place.
                if (isCancelled?.Invoke() == true)
                {
                    progress?.Invoke(true, (double)i / slides.Count);
                    return;
                }
                // With three slides, OnFirstVerse shows the reference on slide 0 only and
                // OnLastVerse on slide 2 only; any other type shows it on none.
                var showReference = options.ReferenceType switch
                {
                    ReferenceType.OnFirstVerse => i == 0,
                    ReferenceType.OnLastVerse => i == slides.Count - 1,
                    ReferenceType.OnAllVerses => true,
                    _ => false
                };
                cues.Add(MakeSlide(slides[i], start, end, translations, options, showReference));
                // Reports progress after each slide: with 4 slides, the second reports 0.5.
                progress?.Invoke(false, (double)(i + 1) / slides.Count);
            }

            void apply() => SetSlides(referenceText, cues);
            // Without a dispatcher the slides are set on the calling thread. With one,
            // Dispatcher.Invoke runs the update synchronously on its thread before the final
            // progress report.
            if (dispatcher == null)
            {
                apply();
            }
            else
            {
                InvokeOn(dispatcher, apply);
            }
            progress?.Invoke(true, 1.0);
        }

        /// <summary>Takes the slides away.</summary>
        public void ClearSlides()
        {
            // Goes through SetGroups, so clearing can be undone.
            SetGroups(new List<CueGroup>());
        }

        /// <summary>A copy with copies of the slides, to keep in a library or playlist.</summary>
        public BiblePresentation Clone()
        {
            // Copies the name, size and template. The groups are new objects holding clones of
            // each cue, and SetGroups ties them to the clone's own undo stack.
            var clone = new BiblePresentation(ActiveTemplate) { Name = Name, Size = Size };
            clone.SetGroups(ArrangementGroups.Select(g => new CueGroup { Name = g.Name, Cues = new ObservableCollection<SlideCue>(g.Cues.Select(c => c.Clone())) }).ToList());
            clone.SelectedTransition = SelectedTransition;
            return clone;
        }

        private SlideCue MakeSlide(List<BibleReference> verses, BibleReference start, BibleReference end,
            List<(BibleTranslation Translation, BibleBase Bible, bool IsPrimary)> translations, BibleSlideDisplayOptions options, bool showReference)
        {
            // Takes the template's size, or the presentation's size when there is no template.
            var slide = new CustomSlide { Size = ActiveTemplate?.Size ?? Size };
            if (ActiveTemplate != null)
            {
                // A JSON round trip gives the slide its own element objects, so filling in text
                // never changes the template.
                slide.Elements = JsonSerializer.Deserialize<ObservableCollection<SlideElementBase>>(JsonSerializer.Serialize(ActiveTemplate.Elements));
            }
            // Only ClosedBezierPath elements take text.
            var textElements = slide.Elements.OfType<ClosedBezierPath>().ToList();
            // Collects the lines for each element, so translations that share an element are
            // stacked in it.
            var texts = new Dictionary<ClosedBezierPath, List<string>>();
            // Ignores a null element or one that is not a ClosedBezierPath.
            void write(SlideElementBase element, string text)
            {
                if (element is ClosedBezierPath path)
                {
                    (texts.TryGetValue(path, out var list) ? list : texts[path] = new List<string>()).Add(text);
                }
            }

            foreach (var (translation, bible, isPrimary) in translations)
            {
                // A non-primary translation with no element set gets no element; the primary one
                // is always searched for.
                var verseElement = translation.VerseElement == null && !isPrimary ? null : BibleTemplateHelper.FindElement(textElements, translation.VerseElement, true, true, false);
                var referenceElement = translation.ReferenceElement == null && !isPrimary ? null : BibleTemplateHelper.FindElement(textElements, translation.ReferenceElement, true, false, true);
                if (isPrimary)
                {
                    // The primary falls back to the first text element that is not its reference
                    // element.
                    verseElement ??= textElements.FirstOrDefault(e => e != referenceElement);
                }
                // Skips a translation with nowhere to write.
                if (verseElement == null && referenceElement == null)
                {
                    continue;
                }

                // Verses are looked up again in this translation's Bible, and those it lacks are
                // dropped.
                var content = verses.Select(r => bible.GetBook(r.BookIndex)?.GetChapter(r.Chapter)?.GetVerse(r.Verse)).Where(v => v != null);
                // With verse numbers each verse reads like "3 text"; verses are joined by spaces.
                var verseText = string.Join(" ", content.Select(v => options.ShowVerseNumbers ? $"{v.StartNumber} {v.Text}" : v.Text));
                // A one-verse slide names its own verse; otherwise the reference is the whole
                // passage, written with this Bible's book names.
                var reference = options.BreakOnNewVerse && verses.Count == 1
                    ? BibleHelper.GetReferenceText(bible, verses[0], verses[0])
                    : BibleHelper.GetReferenceText(bible, start, end);
                if (options.DisplayTranslation)
                {
                    // E.g. "John 3:16" becomes "John 3:16 (abbr)" with the Bible's display
                    // abbreviation.
                    reference = $"{reference} ({bible.DisplayAbbreviation})";
                }
                // With no reference element, the primary and the translations that ask for it add
                // the reference as a line under the verses.
                if (showReference && referenceElement == null && (translation.IncludeReferenceWithVerse || isPrimary))
                {
                    verseText = $"{verseText}\n{reference}";
                }
                write(verseElement, verseText);
                // A hidden reference writes an empty string, which the join below leaves out.
                write(referenceElement, showReference ? reference : string.Empty);
            }

            foreach (var (element, list) in texts)
            {
                // Each element's lines are joined by newlines, and empty ones are skipped.
                element.Text.AllText = string.Join("\n", list.Where(t => t.Length > 0));
                if (!options.PreserveFontColor)
                {
                    // All four components at 255 make opaque white, replacing the template's
                    // colour.
                    element.TextColor = new Pro.Common.Utility.ColorValue(255, 255, 255, 255);
                }
            }
            // The cue is named from the first and last verse in the first translation's Bible.
            // With no translation that Bible is null, and GetReferenceText falls back to the
            // references' own book names.
            var cue = new SlideCue { Name = BibleHelper.GetReferenceText(translations.FirstOrDefault().Bible, verses.First(), verses.Last()) };
            cue.SlideAction.Slide = slide;
            return cue;
        }

        /// <summary>Puts the slides in one group named by the reference, as one undo step.</summary>
        private void SetSlides(string referenceText, List<SlideCue> cues)
        {
            SetGroups(new List<CueGroup> { new CueGroup { Name = referenceText, Cues = new ObservableCollection<SlideCue>(cues) } });
        }

        private void SetGroups(List<CueGroup> groups)
        {
            // The snapshot is taken before ApplyGroups clears the collection, so undo can restore
            // the old groups.
            var old = ArrangementGroups.ToList();
            ApplyGroups(groups);
            // Undo reapplies the old list and redo the new one, each through ApplyGroups.
            UndoStack.Record(() => ApplyGroups(old), () => ApplyGroups(groups));
        }

        private void ApplyGroups(List<CueGroup> groups)
        {
            ArrangementGroups.Clear();
            foreach (var group in groups)
            {
                foreach (var cue in group.Cues)
                {
                    // Every cue and its slide record edits on the presentation's undo stack.
                    cue.UndoStack = UndoStack;
                    cue.SlideAction.Slide.UndoStack = UndoStack;
                }
                ArrangementGroups.Add(group);
            }
            // Rebuilt once all groups are in, keeping the arranged cues that stay.
            DefaultArrangement.Rebuild(ArrangementGroups);
        }

        /// <summary>Kept apart so that a path without a dispatcher never loads the WPF types.</summary>
        private static void InvokeOn(object dispatcher, Action action) => ((Dispatcher)dispatcher).Invoke(action);
    
        /// <summary>
        /// Kept from the last UpdateSlides so that NavigateVerse can rebuild with the same
        /// settings.
        /// </summary>
        private BibleSlideDisplayOptions _options;
        private string _primaryAbbreviation;

        /// <summary>The passage's first and last verse; invalid before slides are made.</summary>
        public BibleReference StartReference { get; private set; }

        public BibleReference EndReference { get; private set; }

        /// <summary>Shows the passage of the same length just after (or before) this one, in the primary Bible.</summary>
        public void NavigateVerse(LoadedBibleCollection bibles, bool isForward)
        {
            // Does nothing when the primary Bible is not loaded.
            var bible = bibles.GetLoadedBible(_primaryAbbreviation);
            if (bible == null)
            {
                return;
            }
            // Flattened in book, chapter and verse order.
            var verses = bible.Books.SelectMany(b => b.Chapters).SelectMany(c => c.Verses).Select(v => v.Reference).ToList();
            // Index range of the current passage, e.g. verses 10 to 12, three long.
            var first = verses.FindIndex(r => r.CompareTo(StartReference) >= 0);
            var last = verses.FindLastIndex(r => r.CompareTo(EndReference) <= 0);
            if (first < 0 || last < first)
            {
                return;
            }
            var length = last - first + 1;
            // Forward from 10..12 starts at 13; back starts at 7.
            var start = isForward ? last + 1 : first - length;
            // Out of range means the passage is already at the Bible's start or end, so nothing
            // changes.
            if (start < 0 || start >= verses.Count)
            {
                return;
            }
            // Near the end the passage is cut short: with 14 verses, going forward from 10..12
            // gives 13..13.
            var end = Math.Min(start + length, verses.Count) - 1;
            // Passes no dispatcher, progress or cancel check, so the slides are set at once on
            // this thread with the stored options.
            UpdateSlides(null, verses[start], verses[end], BibleHelper.GetReferenceText(bible, verses[start], verses[end]), bibles, _options, _primaryAbbreviation, null, null);
        }
    }
}
