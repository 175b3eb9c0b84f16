using Pro.Common.Utility;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A shape of a slide that holds text.</summary>
    public class ClosedBezierPath : SlideElementBase
    {
        private string _text = string.Empty;
        private ColorValue _textColor = new ColorValue(255, 255, 255, 255);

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
    }
}
