/*
 * Holds a paragraph's alignment, line spacing and list preset; each setter goes through Change,
 * which records the change on an undo stack and notifies the owning document.
 */
using Pro.Text.Reversibility;

namespace Pro.Text
{
    /// <summary>How a paragraph is laid out: alignment, line spacing and list.</summary>
    public partial class ParagraphSettings : ReversibleTextObject
    {
        /// <summary>
        /// New paragraphs start centred, with single line spacing and no list preset.
        /// </summary>
        private ParagraphAlignment _alignment = ParagraphAlignment.Center;
        private double _lineSpacing = 1;
        private ListPreset _listPreset;

        /// <summary>
        /// Each setter gives Change a lambda back to itself, so undo and redo reapply old values
        /// through the same property.
        /// </summary>
        public ParagraphAlignment Alignment { get => _alignment; set => Change(ref _alignment, value, v => Alignment = v); }
        public double LineSpacing { get => _lineSpacing; set => Change(ref _lineSpacing, value, v => LineSpacing = v); }
        public ListPreset ListPreset { get => _listPreset; set => Change(ref _listPreset, value, v => ListPreset = v); }

        public void CopyFrom(ParagraphSettings other)
        {
            Alignment = other.Alignment;
            LineSpacing = other.LineSpacing;
            ListPreset = other.ListPreset;
        }
    }
}
