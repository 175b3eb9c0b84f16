/*
 * A slide element holding one ElementText, which is swapped through Change.
 */
namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A text box of a slide.</summary>
    public class TextElement : SlideElementBase
    {
        /// <summary>
        /// A new element starts with its own instance, so Text isn't null on a new element.
        /// </summary>
        private ElementText _text = new ElementText();

        public ElementText Text
        {
            get => _text;
            set => Change(ref _text, value, v => Text = v);
        }
    }
}
