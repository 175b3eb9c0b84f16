using Pro.Text.Reversibility;

namespace Pro.Text
{
    /// <summary>How the whole text sits in its shape.</summary>
    public partial class TextDocumentSettings : ReversibleTextObject
    {
        private TextVerticalAlignment _verticalAlignment = TextVerticalAlignment.Middle;
        private bool _shrinkToFit;

        public TextVerticalAlignment VerticalAlignment { get => _verticalAlignment; set => Change(ref _verticalAlignment, value, v => VerticalAlignment = v); }

        /// <summary>Whether the text is made smaller until it fits its shape.</summary>
        public bool ShrinkToFit { get => _shrinkToFit; set => Change(ref _shrinkToFit, value, v => ShrinkToFit = v); }

        public void CopyFrom(TextDocumentSettings other)
        {
            VerticalAlignment = other.VerticalAlignment;
            ShrinkToFit = other.ShrinkToFit;
        }
    }
}
