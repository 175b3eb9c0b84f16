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

        private VisibilityLink _visibilityLink;

        /// <summary>When the shape shows, by the live state it is linked to.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public VisibilityLink VisibilityLink => _visibilityLink ??= new VisibilityLink(this);

        /// <summary>Whether the editor is editing the shape's text (the inspectors then act on it first).</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsEditModeActive { get; set; }
    }
}
