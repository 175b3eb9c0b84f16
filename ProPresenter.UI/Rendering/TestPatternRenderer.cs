/*
 * Draws a test pattern into a DrawingGroup sized to the given screen and wraps it as a
 * DrawingImage. DrawTestPatternSource picks the drawing from the pattern's runtime type. Helpers
 * draw vertical colour steps, a blend grid or a focus chart. Gray turns a 0–1 level into an RGB
 * gray, shared by the grayscale steps and the black and white levels.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Pro.Common.Mathematics;
using ProPresenter.DO.TestPattern;

namespace ProPresenter.Rendering
{
    /// <summary>Draws a test pattern at a screen size, for the test-pattern window's picture.</summary>
    public static class TestPatternRenderer
    {
        /// <summary>
        /// Seven colour-bar fills, drawn left to right as equal-width steps.
        /// </summary>
        private static readonly Color[] Bars = { Colors.White, Colors.Yellow, Colors.Cyan, Colors.Lime, Colors.Magenta, Colors.Red, Colors.Blue };

        public static DrawingImage DrawTestPatternSource(PatternBase pattern, Vector2<int> size)
        {
            var group = new DrawingGroup();
            // Drawing commands reach the group only once the context is disposed, so the
            // DrawingImage is built after the using block closes.
            using (var dc = group.Open())
            {
                var bounds = new Rect(0, 0, size.X, size.Y);
                // A pattern type not matched below leaves the group empty, which gives a blank
                // image.
                switch (pattern)
                {
                    case BlendGridPattern grid:
                        DrawGrid(dc, grid, bounds);
                        break;
                    case FocusPattern _:
                        DrawFocus(dc, bounds);
                        break;
                    case ColorBarsPattern _:
                        DrawSteps(dc, bounds, Bars);
                        break;
                    case GrayScalePattern _:
                        // Eleven steps from black to white. Step i has level i/10, so step 5 is
                        // 0.5, which becomes byte 128.
                        var steps = new Color[11];
                        for (var i = 0; i < steps.Length; i++)
                        {
                            steps[i] = Gray(i / 10.0);
                        }
                        DrawSteps(dc, bounds, steps);
                        break;
                    case BlackColorPattern black:
                        dc.DrawRectangle(new SolidColorBrush(Gray(black.BlackLevel)), null, bounds);
                        break;
                    case WhiteColorPattern white:
                        dc.DrawRectangle(new SolidColorBrush(Gray(white.WhiteLevel)), null, bounds);
                        break;
                    case CustomColorPattern custom:
                        dc.DrawRectangle(new SolidColorBrush(custom.SelectedColor), null, bounds);
                        break;
                }
            }
            return new DrawingImage(group);
        }

        private static Color Gray(double level)
        {
            // Levels outside 0–1 are clamped first. For example, 0.25 × 255 = 63.75, which rounds
            // to 64.
            var value = (byte)Math.Round(Math.Clamp(level, 0.0, 1.0) * 255);
            return Color.FromRgb(value, value, value);
        }

        private static void DrawSteps(DrawingContext dc, Rect bounds, Color[] colors)
        {
            // The width is split evenly: 1920 px over 7 bars gives about 274.3 px per bar, each at
            // full height.
            var width = bounds.Width / colors.Length;
            for (var i = 0; i < colors.Length; i++)
            {
                dc.DrawRectangle(new SolidColorBrush(colors[i]), null, new Rect(i * width, 0, width, bounds.Height));
            }
        }

        private static void DrawGrid(DrawingContext dc, BlendGridPattern grid, Rect bounds)
        {
            // InvertColors swaps the black background and the white lines.
            dc.DrawRectangle(grid.InvertColors ? Brushes.White : Brushes.Black, null, bounds);
            var pen = new Pen(grid.InvertColors ? Brushes.Black : Brushes.White, 2);
            var center = new Point(bounds.Width / 2, bounds.Height / 2);
            if (grid.GridOn && grid.GridSize > 0)
            {
                // GridSize is a fraction of the width, used in both directions so cells are
                // square. With width 1920 and GridSize 0.1, each cell is 192 px.
                var cell = bounds.Width * grid.GridSize;
                // Starting at centre modulo cell puts a line through the centre. Centre 960 % 192
                // = 0, so lines fall at 0, 192, … 1920.
                for (var x = center.X % cell; x <= bounds.Width; x += cell)
                {
                    dc.DrawLine(pen, new Point(x, 0), new Point(x, bounds.Height));
                }
                for (var y = center.Y % cell; y <= bounds.Height; y += cell)
                {
                    dc.DrawLine(pen, new Point(0, y), new Point(bounds.Width, y));
                }
            }
            if (grid.CenterLinesOn)
            {
                dc.DrawLine(pen, new Point(center.X, 0), new Point(center.X, bounds.Height));
                dc.DrawLine(pen, new Point(0, center.Y), new Point(bounds.Width, center.Y));
            }
            if (grid.CenterCircleOn)
            {
                // The radius is half the height, so the circle touches the top and bottom edges.
                dc.DrawEllipse(null, pen, center, bounds.Height / 2, bounds.Height / 2);
            }
        }

        private static void DrawFocus(DrawingContext dc, Rect bounds)
        {
            dc.DrawRectangle(Brushes.Black, null, bounds);
            var pen = new Pen(Brushes.White, 1);
            var center = new Point(bounds.Width / 2, bounds.Height / 2);
            // Rings are drawn every 20 px, out to just under half the height.
            for (var r = 20.0; r < bounds.Height / 2; r += 20)
            {
                dc.DrawEllipse(null, pen, center, r, r);
            }
            // Spokes are a full width long so they reach every corner. The clip trims them to the
            // bounds, and Pop removes it afterwards.
            dc.PushClip(new RectangleGeometry(bounds));
            for (var angle = 0; angle < 360; angle += 10)
            {
                var radians = angle * Math.PI / 180;
                dc.DrawLine(pen, center, new Point(center.X + Math.Cos(radians) * bounds.Width, center.Y + Math.Sin(radians) * bounds.Width));
            }
            dc.Pop();
        }
    }
}
