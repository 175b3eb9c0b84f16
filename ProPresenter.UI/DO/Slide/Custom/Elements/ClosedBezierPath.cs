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

        private TextLink _textLink;

        /// <summary>What text the shape shows instead of its own, when linked.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public TextLink TextLink => _textLink ??= new TextLink(this);

        private RevealType _revealType;
        private TextScroller _textScroller;

        /// <summary>How the text comes in with the slide's builds.</summary>
        public RevealType RevealType
        {
            get => _revealType;
            set => Change(ref _revealType, value, v => RevealType = v);
        }

        /// <summary>How the text scrolls across the shape.</summary>
        [System.Text.Json.Serialization.JsonObjectCreationHandling(System.Text.Json.Serialization.JsonObjectCreationHandling.Populate)]
        public TextScroller TextScroller => _textScroller ??= new TextScroller(this);
    }
}
