namespace Pro.Text
{
    /// <summary>A piece of a paragraph written with one set of run settings.</summary>
    public class Run
    {
        public string Text { get; set; } = string.Empty;
        public RunSettings Settings { get; set; } = new RunSettings();
    }
}
