using System;
using Pro.Common.Mathematics;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    public static class ElementHelper
    {
        /// <summary>A new shape of the type, placed by the editor: a text box spans most of the slide's width.</summary>
        public static BezierPath ConstructShape(ShapeType type, Vector2<double> slideSize)
        {
            BezierPath shape = type switch
            {
                ShapeType.Rectangle => new RectangleShape(),
                ShapeType.RoundedRectangle => new RoundedRectangleShape(),
                ShapeType.Ellipse => new EllipseShape(),
                ShapeType.Text => new TextShape { Size = new Vector2<double>(slideSize.X * 0.8, slideSize.Y / 4) },
                _ => throw new ArgumentOutOfRangeException(nameof(type))
            };
            shape.AutoPosition = true;
            return shape;
        }
    }
}
