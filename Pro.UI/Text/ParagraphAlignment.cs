/*
 * Horizontal alignments a paragraph's lines can take.
 */
namespace Pro.Text
{
    public enum ParagraphAlignment
    {
        Left,
        Center,
        Right,
        Justified
    }
}
