/*
 * Holds a run's font, size, style flags and colour. Every setter goes through Change, so edits
 * reach the undo stack and the owning document. Clone builds a separate settings object with the
 * same values.
 */
using Pro.Common.Utility;
using Pro.Text.Reversibility;

namespace Pro.Text
{
    /// <summary>How a run of text is written: font, size, style and colour.</summary>
    public partial class RunSettings : ReversibleTextObject
    {
        /// <summary>
        /// A new run is Arial at size 72, with all four colour components at 255.
        /// </summary>
        private string _fontFamily = "Arial";
        private double _fontSize = 72;
        private bool _bold;
        private bool _italic;
        private bool _underline;
        private ColorValue _color = new ColorValue(255, 255, 255, 255);

        public string FontFamily { get => _fontFamily; set => Change(ref _fontFamily, value, v => FontFamily = v); }
        public double FontSize { get => _fontSize; set => Change(ref _fontSize, value, v => FontSize = v); }
        public bool Bold { get => _bold; set => Change(ref _bold, value, v => Bold = v); }
        public bool Italic { get => _italic; set => Change(ref _italic, value, v => Italic = v); }
        public bool Underline { get => _underline; set => Change(ref _underline, value, v => Underline = v); }
        public ColorValue Color { get => _color; set => Change(ref _color, value, v => Color = v); }

        public void CopyFrom(RunSettings other)
        {
            FontFamily = other.FontFamily;
            FontSize = other.FontSize;
            Bold = other.Bold;
            Italic = other.Italic;
            Underline = other.Underline;
            Color = other.Color;
        }

        /// <summary>
        /// The copy starts with no Document or Owner, so the sets CopyFrom makes on it record no
        /// undo step and raise no document notice. SplitAt attaches the Document to its clone
        /// afterwards.
        /// </summary>
        public RunSettings Clone()
        {
            var copy = new RunSettings();
            copy.CopyFrom(this);
            return copy;
        }
    }
}
