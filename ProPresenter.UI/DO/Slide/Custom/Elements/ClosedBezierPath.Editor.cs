using System;
using Pro.Common.Mathematics;
using ProPresenter.DO.Slide.Custom.Elements.Fills;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    public partial class ClosedBezierPath
    {
        /// <summary>Asks for the web page of the shape's fill to be drawn at the shape's size, when either changes.</summary>
        public event Action<HTMLFill, Vector2<double>> DrawWebFill;

        public override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if ((propertyName == nameof(Size) || propertyName == nameof(Fill)) && Fill is HTMLFill web)
            {
                DrawWebFill?.Invoke(web, Size);
            }
        }
    }
}
