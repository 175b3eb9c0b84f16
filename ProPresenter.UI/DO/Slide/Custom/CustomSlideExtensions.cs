using System.Linq;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Custom
{
    public static class CustomSlideExtensions
    {
        /// <summary>The slide's first text element (the first with text when nonEmpty); null when it has none.</summary>
        public static TextElement GetPrimaryTextElement(this CustomSlide slide, bool nonEmpty)
        {
            var texts = slide.Elements.OfType<TextElement>();
            return nonEmpty ? texts.FirstOrDefault(t => !string.IsNullOrEmpty(t.Text?.AllText)) : texts.FirstOrDefault();
        }
    }
}
