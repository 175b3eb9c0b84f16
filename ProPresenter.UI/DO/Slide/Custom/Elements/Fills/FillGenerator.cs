/*
 * Maps each fill type to a new fill of that type with its defaults, and throws
 * ArgumentOutOfRangeException for any value not listed, such as an undefined cast number.
 */
using System;

namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    /// <summary>
    /// ClosedBezierPath's constructor calls this to give each new shape a solid fill.
    /// </summary>
    public static class FillGenerator
    {
        /// <summary>A new fill of the type, with its defaults.</summary>
        public static Fill GenerateFill(FillType type) => type switch
        {
            FillType.Solid => new SolidColorFill(),
            FillType.Gradient => new GradientColorFill(),
            FillType.Media => new MediaFill(),
            FillType.LiveVideo => new LiveVideoFill(),
            FillType.HTML => new HTMLFill(),
            _ => throw new ArgumentOutOfRangeException(nameof(type))
        };
    }
}
