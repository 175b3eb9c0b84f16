namespace Pro.DO.Label
{
    /// <summary>A label's text.</summary>
    public abstract class LabelBase
    {
        protected LabelBase(string text)
        {
            Text = text;
        }

        public string Text { get; }

        /// <summary>The label's colour as #AARRGGBB.</summary>
        public string ColorCode { get; set; } = "#00FFFFFF";
    }
}
