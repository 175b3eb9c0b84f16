namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>The text of a text element.</summary>
    public class ElementText
    {
        public ElementText()
        {
        }

        /// <summary>
        /// A null text replaces the empty default.
        /// </summary>
        public ElementText(string text)
        {
            AllText = text;
        }

        /// <summary>The whole text, its lines joined by line breaks.</summary>
        public string AllText { get; set; } = string.Empty;
    }
}
