/*
 * Paints a live video input's preview by hand in OnRender: a black fill over the element's whole
 * size, with the input's long name centred in white. VideoInput is registered with AffectsRender,
 * so setting it redraws the element.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using ProPresenter.DO.LiveVideo;

namespace ProPresenter.UI.LiveVideo
{
    /// <summary>The picture of a live video input: the renderer draws no frames here, so it shows the input's name on black.</summary>
    public class VideoInputPreview : FrameworkElement
    {
        public static readonly DependencyProperty VideoInputProperty = DependencyProperty.Register(nameof(VideoInput), typeof(LiveVideoInput),
            typeof(VideoInputPreview), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public LiveVideoInput VideoInput
        {
            get => (LiveVideoInput)GetValue(VideoInputProperty);
            set => SetValue(VideoInputProperty, value);
        }

        protected override void OnRender(DrawingContext context)
        {
            context.DrawRectangle(Brushes.Black, null, new Rect(RenderSize));
            // With no input, the text is empty and only the black fill shows.
            var text = new FormattedText(VideoInput?.LongName ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), RenderSize.Height / 10 + 1, Brushes.White, 1.0);
            context.DrawText(text, new Point((RenderSize.Width - text.Width) / 2, (RenderSize.Height - text.Height) / 2));
        }
    }
}
