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
    }
}
