/*
 * Keeps a rich text as paragraphs of runs, plus settings for the whole text. Adopt points every
 * settings object at this document, so their changes reach Owner's undo stack and raise
 * AttributesChanged. Range edits go through Spans, which clamps ranges to AllText's length.
 * IterateParagraphs and IterateRuns then walk the paragraphs, counting one offset for each joining
 * line break. IterateRuns can first cut runs with SplitAt, so the action covers only the range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Pro.Common.Components.Reversibility;

namespace Pro.Text
{
    /// <summary>A rich text: paragraphs of runs, each with its settings, and the settings of the whole.</summary>
    public partial class TextDocument
    {
        private TextDocumentSettings _settings = new TextDocumentSettings();
        /// <summary>
        /// The initializer and the Paragraphs setter keep at least one paragraph, which Attributes
        /// and the AllText setter read at index 0.
        /// </summary>
        private List<Paragraph> _paragraphs = new List<Paragraph> { new Paragraph() };

        public TextDocument()
        {
            // Attaches the default settings and paragraph to this document, and gives the
            // paragraph a run if it has none.
            Adopt();
        }

        public TextDocument(string text) : this()
        {
            AllText = text;
        }

        /// <summary>Raised when a setting of the document, a paragraph or a run changes.</summary>
        public event Action AttributesChanged;

        /// <summary>The element whose undo stack takes the changes of the settings.</summary>
        [JsonIgnore]
        public ReversibleObject Owner { get; set; }

        public TextDocumentSettings Settings
        {
            get => _settings;
            set
            {
                // A null value is replaced by defaults, and Adopt attaches the new settings so
                // their changes reach this document.
                _settings = value ?? new TextDocumentSettings();
                Adopt();
            }
        }

        public List<Paragraph> Paragraphs
        {
            get => _paragraphs;
            set
            {
                var old = _paragraphs;
                // A null or empty list becomes one blank paragraph, so index 0 stays valid.
                _paragraphs = value?.Count > 0 ? value : new List<Paragraph> { new Paragraph() };
                // Adopt runs before the change is recorded, so the new paragraphs' settings
                // already report to this document. It also gives paragraphs without runs an empty
                // run.
                Adopt();
                var current = _paragraphs;
                // Undo and redo both reassign through this setter, so the restored list is adopted
                // again and AttributesChanged fires.
                Owner?.UndoStack?.Record(() => Paragraphs = old, () => Paragraphs = current);
                OnAttributesChanged();
            }
        }

        [JsonIgnore]
        public TextAttributes Attributes => new TextAttributes(_paragraphs[0].Settings, _paragraphs[0].First().Settings);

        /// <summary>The plain text, paragraphs joined by line breaks; set (one undo step), each line takes the first paragraph's and run's settings.</summary>
        [JsonIgnore]
        public string AllText
        {
            // Example: paragraphs "Hi" and "there" give "Hi\nthere", length 8, the offset space
            // every range is clamped to.
            get => string.Join("\n", _paragraphs.Select(p => p.Text));
            set
            {
                var first = _paragraphs[0];
                // CRLF becomes LF before the split, so "a\r\nb" gives two paragraphs with no stray
                // "\r". An empty or null value gives one empty paragraph. The new list is assigned
                // once, so the change is a single undo step.
                Paragraphs = (value ?? string.Empty).Replace("\r\n", "\n").Split('\n').Select(line =>
                {
                    var paragraph = new Paragraph();
                    // The settings are copied, not shared, so each new paragraph and run owns its
                    // own settings object; the Paragraphs setter then adopts them.
                    paragraph.Settings.CopyFrom(first.Settings);
                    paragraph.First().Text = line;
                    paragraph.First().Settings.CopyFrom(first.First().Settings);
                    return paragraph;
                }).ToList();
            }
        }

        /// <summary>Whether the text shows anything.</summary>
        [JsonIgnore]
        public bool HasText => !string.IsNullOrWhiteSpace(AllText);

        public static implicit operator TextDocument(string text) => new TextDocument(text);

        public override string ToString() => AllText;

        public void IterateParagraphs(Range range, Action<Paragraph> action) => IterateParagraphs(new[] { range }, action);

        /// <summary>Runs the action on each paragraph a range touches (a caret touches its paragraph).</summary>
        public void IterateParagraphs(Range[] ranges, Action<Paragraph> action)
        {
            // Each range is handled on its own, so a paragraph touched by two ranges gets the
            // action twice.
            foreach (var (s, e) in Spans(ranges))
            {
                var start = 0;
                foreach (var paragraph in _paragraphs)
                {
                    // A paragraph's end excludes the joining line break, and the next start skips
                    // it. With "Hi\nthere", the paragraphs span 0–2 and 3–8.
                    var end = start + paragraph.Text.Length;
                    // A caret at 2 touches only the first of those paragraphs, and a caret at 3
                    // only the second.
                    if (Touches(s, e, start, end))
                    {
                        action(paragraph);
                    }
                    start = end + 1;
                }
            }
        }

        public void IterateRuns(Range range, bool split, Action<Run> action) => IterateRuns(new[] { range }, split, action);

        /// <summary>Runs the action on each run a range touches; with split, runs are cut first at the ranges' ends.</summary>
        public void IterateRuns(Range[] ranges, bool split, Action<Run> action)
        {
            foreach (var (s, e) in Spans(ranges))
            {
                // Cutting at both ends of a real selection lines run boundaries up with the range,
                // so the action changes no text outside it. The cut at s leaves offsets unchanged,
                // so the later cut at e still finds its run.
                if (split && s < e)
                {
                    SplitAt(s);
                    SplitAt(e);
                }
                var start = 0;
                foreach (var paragraph in _paragraphs)
                {
                    foreach (var run in paragraph.Runs)
                    {
                        // Without split, a run that only overlaps the range is passed whole.
                        if (Touches(s, e, start, start + run.Text.Length))
                        {
                            action(run);
                        }
                        start += run.Text.Length;
                    }
                    // Steps over the line break between paragraphs, matching AllText's offsets.
                    start++;
                }
            }
        }

        internal void OnAttributesChanged() => AttributesChanged?.Invoke();

        private (int, int)[] Spans(Range[] ranges)
        {
            var length = AllText.Length;
            // A null array gives no spans, so the iterators then do nothing.
            return (ranges ?? Array.Empty<Range>()).Select(r => r.Clamp(length)).ToArray();
        }

        /// <summary>
        /// For a caret or an empty run, touching includes both ends. Otherwise the spans must share
        /// a character: selection 0–2 does not touch a run at 2–5.
        /// </summary>
        private static bool Touches(int s, int e, int start, int end) =>
            s == e || start == end ? s <= end && start <= e : s < end && e > start;

        private void SplitAt(int offset)
        {
            var start = 0;
            foreach (var paragraph in _paragraphs)
            {
                for (var i = 0; i < paragraph.Runs.Count; i++)
                {
                    var run = paragraph.Runs[i];
                    // cut is the offset inside this run, and only a cut strictly inside it splits.
                    // An offset on a run boundary changes nothing. Example: offset 3 in run
                    // "Hello" starting at 1 gives cut 2, which leaves "He" and "llo".
                    var cut = offset - start;
                    if (cut > 0 && cut < run.Text.Length)
                    {
                        // The tail gets cloned settings, so a later change to one half leaves the
                        // other alone.
                        var tail = new Run { Text = run.Text.Substring(cut), Settings = run.Settings.Clone() };
                        // Clone leaves the copy without a Document, so it is attached here; its
                        // changes then reach the undo stack and AttributesChanged.
                        tail.Settings.Document = this;
                        run.Text = run.Text.Substring(0, cut);
                        paragraph.Runs.Insert(i + 1, tail);
                        // Each call splits at most one run.
                        return;
                    }
                    start += run.Text.Length;
                }
                start++;
            }
        }

        private void Adopt()
        {
            _settings.Document = this;
            foreach (var paragraph in _paragraphs)
            {
                // Gives every paragraph a run, which Attributes and the AllText setter read
                // through First().
                if (paragraph.Runs.Count == 0)
                {
                    paragraph.Runs.Add(new Run());
                }
                paragraph.Settings.Document = this;
                paragraph.Runs.ForEach(r => r.Settings.Document = this);
            }
        }
    }
}
