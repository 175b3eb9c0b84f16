namespace Pro.Text
{
    /// <summary>The settings a text starts with: those of its first paragraph and run.</summary>
    public class TextAttributes
    {
        public TextAttributes(ParagraphSettings paragraphSettings, RunSettings runSettings)
        {
            ParagraphSettings = paragraphSettings;
            RunSettings = runSettings;
        }

        public ParagraphSettings ParagraphSettings { get; }
        public RunSettings RunSettings { get; }
    }
}
