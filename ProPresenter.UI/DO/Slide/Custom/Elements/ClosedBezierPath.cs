using Pro.Common.Utility;
using Pro.Editor;
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A closed shape of a slide that holds text, and whose fill can be linked to live content.</summary>
    public class ClosedBezierPath : SlideElementBase, ICanvasElement
    {
        private string _text = string.Empty;
        private ColorValue _textColor = new ColorValue(255, 255, 255, 255);

        public ClosedBezierPath()
        {
            FillLink = new FillLink(this);
        }

        /// <summary>What fills the shape instead of its own fill, when linked.</summary>
        public FillLink FillLink { get; }

        public string Text
        {
            get => _text;
            set => Change(ref _text, value ?? string.Empty, v => Text = v);
        }

        public ColorValue TextColor
        {
            get => _textColor;
            set => Change(ref _textColor, value, v => TextColor = v);
        }

        public AdditionalInfo AdditionalInfo { get; set; }
    }
}
