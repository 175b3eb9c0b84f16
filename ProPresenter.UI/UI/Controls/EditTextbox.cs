using System;
using System.Linq;
using Pro.Text;

namespace ProPresenter.UI.Controls
{
    /// <summary>
    /// A shape's text while it is edited in place, as the slide editor's FormattedTextBox drives it:
    /// the caret, the selection, and the run settings that typed text takes.
    /// </summary>
    public class EditTextbox
    {
        private readonly TextDocument _document;

        public EditTextbox(TextDocument document)
        {
            _document = document;
            Select(0, 0);
        }

        /// <summary>Raised when the caret moves: its paragraph, its offset in it, and its index in the text.</summary>
        public event Action<int, int, int> CaretPositionChanged;

        /// <summary>Raised when the inspector hands the focus back to the text.</summary>
        public event Action FocusRequested;

        public int CaretIndex { get; private set; }

        public Range[] SelectionRanges { get; private set; }

        /// <summary>The settings of the run at the caret (or the selection's start), that text typed next takes.</summary>
        public RunSettings ActiveRunSettings { get; private set; }

        public void Focus() => FocusRequested?.Invoke();

        /// <summary>Selects length characters from start (none: the caret alone), the caret at the selection's end.</summary>
        public void Select(int start, int length)
        {
            SelectionRanges = new[] { new Range(start, start + length) };
            CaretIndex = start + length;
            RunSettings settings = null;
            _document.IterateRuns(new Range(start, start), false, r => settings ??= r.Settings);
            ActiveRunSettings = settings.Clone();
            var lines = _document.AllText.Substring(0, CaretIndex).Split('\n');
            CaretPositionChanged?.Invoke(lines.Length - 1, lines.Last().Length, CaretIndex);
        }
    }
}
