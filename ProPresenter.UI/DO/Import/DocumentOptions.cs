/*
 * Holds one imported text document with the settings that turn it into a presentation, and builds
 * that presentation lazily. Each settable property normalizes its value, raises its change
 * notification and calls InvalidateDocument, which drops the cached presentation so the next read
 * of Presentation rebuilds it. GetSlideTexts splits the text by the break mode. CreatePresentation
 * then adds one cue per slide text, using the template and a size taken from DocumentSize, else
 * the template, else 1920 by 1080.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;
using Pro.Common.Mathematics;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Import
{
    /// <summary>A text document of an import and how it becomes a presentation: break mode, delimiter, lines per slide, template and size.</summary>
    public class DocumentOptions : NotifyPropertyChangedBase
    {
        private string _name;
        private string _text;
        private BreakMode _breakMode;
        private string _customDelimiter;
        private int _linesPerSlide = 2;
        private TemplateSlide _template;
        private Vector2<double> _documentSize;
        private CustomPresentation _presentation;

        public DocumentOptions(string name, string text)
        {
            _name = name;
            // Line endings are unified to "\n" so every break mode only has to split on "\n"; for
            // example "a\r\nb\rc" becomes "a\nb\nc". The Text setter does the same.
            _text = (text ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n');
        }

        public string Name { get => _name; set => SetValue(ref _name, value, nameof(Name), InvalidateDocument); }

        public string Text { get => _text; set => SetValue(ref _text, (value ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n'), nameof(Text), InvalidateDocument); }

        public BreakMode BreakMode { get => _breakMode; set => SetValue(ref _breakMode, value, nameof(BreakMode), InvalidateDocument); }

        public string CustomDelimiter { get => _customDelimiter; set => SetValue(ref _customDelimiter, value, nameof(CustomDelimiter), InvalidateDocument); }

        /// <summary>
        /// Clamped to at least 1 because GetSlideTexts divides by it; 0 or a negative value becomes
        /// 1.
        /// </summary>
        public int LinesPerSlide { get => _linesPerSlide; set => SetValue(ref _linesPerSlide, Math.Max(1, value), nameof(LinesPerSlide), InvalidateDocument); }

        public TemplateSlide Template { get => _template; set => SetValue(ref _template, value, nameof(Template), InvalidateDocument); }

        /// <summary>The presentation's size; the template's (or the default) when zero.</summary>
        public Vector2<double> DocumentSize { get => _documentSize; set => SetValue(ref _documentSize, value, nameof(DocumentSize), InvalidateDocument); }

        /// <summary>The presentation the document becomes with the options as they are now.</summary>
        public CustomPresentation Presentation => _presentation ??= CreatePresentation();

        /// <summary>Drops the built presentation, so that the next one follows the options.</summary>
        public void InvalidateDocument()
        {
            _presentation = null;
            // Notifies listeners of Presentation so that whatever reads it again gets a rebuilt
            // one.
            OnPropertyChanged(nameof(Presentation));
        }

        /// <summary>The text of each slide, split as the break mode says (empty slides dropped).</summary>
        public IEnumerable<string> GetSlideTexts()
        {
            IEnumerable<string> parts;
            switch (BreakMode)
            {
                case BreakMode.SingleLine:
                    // Blank and whitespace-only lines are dropped before grouping, so they do not
                    // count toward LinesPerSlide.
                    var lines = Text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
                    parts = Enumerable.Range(0, (lines.Count + LinesPerSlide - 1) / LinesPerSlide).Select(i => string.Join("\n", lines.Skip(i * LinesPerSlide).Take(LinesPerSlide)));
                    break;
                case BreakMode.Custom:
                    // Without a delimiter the whole text stays one slide, as in None.
                    parts = string.IsNullOrEmpty(CustomDelimiter) ? new[] { Text } : Text.Split(CustomDelimiter);
                    break;
                case BreakMode.None:
                    parts = new[] { Text };
                    break;
                default:
                    // DoubleLine, and any other value, splits on a line break, optional spaces or
                    // tabs, then another line break, so a line holding only spaces still separates
                    // slides; extra line breaks stay at a part's edges and are trimmed below.
                    parts = System.Text.RegularExpressions.Regex.Split(Text, @"\n[ \t]*\n");
                    break;
            }
            // Every part is trimmed and empty ones are dropped; ToList fixes the result so it is
            // not split again on each enumeration.
            return parts.Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
        }

        private CustomPresentation CreatePresentation()
        {
            // DocumentSize wins unless it is the default (zero) value; then the template's size is
            // used, and with no template 1920 by 1080.
            var size = DocumentSize != default ? DocumentSize : Template?.Size ?? new Vector2<double>(1920.0, 1080.0);
            var presentation = new CustomPresentation { Name = Name, Size = size };
            foreach (var text in GetSlideTexts())
            {
                // The slide comes from the cue that AddCue creates from the template; it gets the
                // chosen size explicitly, so it matches the presentation even when the template's
                // size differs.
                var slide = (CustomSlide)presentation.AddCue(Template, null).SlideAction.Slide;
                slide.Size = size;
                slide.SetText(text);
            }
            return presentation;
        }
    }
}
