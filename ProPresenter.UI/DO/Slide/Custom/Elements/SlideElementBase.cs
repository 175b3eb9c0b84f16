using System.Linq;
using System.Text.Json.Serialization;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A named element of a slide, that other settings (the Bible's translations) point to.</summary>
    [JsonDerivedType(typeof(Shapes.RectangleShape), "rectangle")]
    [JsonDerivedType(typeof(Shapes.RoundedRectangleShape), "roundedRectangle")]
    [JsonDerivedType(typeof(Shapes.EllipseShape), "ellipse")]
    [JsonDerivedType(typeof(Shapes.TextShape), "textShape")]
    [JsonDerivedType(typeof(CustomShape), "custom")]
    [JsonDerivedType(typeof(OpenBezierPath), "open")]
    [JsonDerivedType(typeof(ClosedBezierPath), "path")]
    [JsonDerivedType(typeof(TextElement), "text")]
    public abstract class SlideElementBase : SlideElement, Pro.Common.Components.ICloneable<SlideElementBase>
    {
        private string _name = string.Empty;

        public string Name
        {
            get => _name;
            set => Change(ref _name, value ?? string.Empty, v => Name = v);
        }

        /// <summary>A copy of the element with a new ID, as a saved document would read it back.</summary>
        public SlideElementBase Clone()
        {
            var copy = (SlideElementBase)System.Text.Json.JsonSerializer.Deserialize<SlideElement>(System.Text.Json.JsonSerializer.Serialize<SlideElement>(this));
            copy.ID = System.Guid.NewGuid();
            if (this is ClosedBezierPath path && copy is ClosedBezierPath pathCopy)
            {
                pathCopy.FillLink.LinkedObject = path.FillLink.LinkedObject;
                pathCopy.TextLink.LinkedObject = path.TextLink.LinkedObject;
            }
            return copy;
        }
    

        private RevealType _revealType;
        private Builds.IBuild _buildIn;
        private Builds.IBuild _buildOut;

        /// <summary>How the element's text comes in with its build in.</summary>
        public RevealType RevealType
        {
            get => _revealType;
            set
            {
                if (Change(ref _revealType, value, v => RevealType = v))
                {
                    (this as ClosedBezierPath)?.UpdateChildBuilds();
                }
            }
        }

        [JsonIgnore]
        public Builds.IBuild BuildIn
        {
            get => _buildIn;
            set
            {
                if (SetValue(ref _buildIn, value, nameof(BuildIn)))
                {
                    (this as ClosedBezierPath)?.UpdateChildBuilds();
                }
            }
        }

        [JsonIgnore]
        public Builds.IBuild BuildOut { get => _buildOut; set => SetValue(ref _buildOut, value, nameof(BuildOut)); }

        /// <summary>The element's build in, its text's child builds and its build out.</summary>
        [JsonIgnore]
        public System.Collections.Generic.IEnumerable<Builds.IBuild> AllBuilds =>
            new[] { BuildIn }.Concat((this as ClosedBezierPath)?.ChildBuilds ?? Enumerable.Empty<Builds.IBuild>()).Append(BuildOut).Where(b => b != null);

        private Fills.Fill _fill;

        /// <summary>What fills the element's shape.</summary>
        public Fills.Fill Fill
        {
            get => _fill;
            set => Change(ref _fill, Own(value), v => Fill = v);
        }

        private double _opacity = 1;
        private ElementFlipMode _flipMode;

        public double Opacity
        {
            get => _opacity;
            set => Change(ref _opacity, value, v => Opacity = v);
        }

        public ElementFlipMode FlipMode
        {
            get => _flipMode;
            set => Change(ref _flipMode, value, v => FlipMode = v);
        }

        /// <summary>Makes the element the owner of a part, whose changes then go on its undo stack.</summary>
        protected T Own<T>(T part) where T : ElementPart
        {
            if (part != null)
            {
                part.Owner = this;
            }
            return part;
        }
    }
}
