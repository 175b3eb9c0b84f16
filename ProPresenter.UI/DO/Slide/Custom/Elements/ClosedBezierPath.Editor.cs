using System;
using System.Linq;
using Pro.Common.Mathematics;
using ProPresenter.DO.Slide.Custom.Elements.Fills;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    public partial class ClosedBezierPath
    {
        /// <summary>Asks for the web page of the shape's fill to be drawn at the shape's size, when either changes.</summary>
        public event Action<HTMLFill, Vector2<double>> DrawWebFill;

        /// <summary>The share of the font size a letter takes across, and a line takes down, on average.</summary>
        private const double LetterWidth = 0.55, LineHeight = 1.2;

        /// <summary>Sizes the shape to its text (by the text's font size and its longest line), keeping its top-left corner.</summary>
        public void FitToText()
        {
            var lines = Text.AllText.Split('\n');
            var fontSize = Text.Attributes.RunSettings.FontSize;
            var margin = fontSize * 0.5;
            Size = new Vector2<double>(Math.Max(1, lines.Max(l => l.Length)) * fontSize * LetterWidth + margin, lines.Length * fontSize * LineHeight + margin);
        }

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
