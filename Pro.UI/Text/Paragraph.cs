using System.Collections.Generic;
using System.Linq;

namespace Pro.Text
{
    /// <summary>A paragraph of a text document: its runs, never none.</summary>
    public class Paragraph
    {
        public ParagraphSettings Settings { get; set; } = new ParagraphSettings();
        public List<Run> Runs { get; set; } = new List<Run> { new Run() };

        [System.Text.Json.Serialization.JsonIgnore]
        public string Text => string.Concat(Runs.Select(r => r.Text));

        public Run First() => Runs[0];
    }
}
