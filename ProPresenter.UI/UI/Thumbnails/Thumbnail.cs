using System.Windows.Controls;
using Pro.Common.Mathematics;

namespace ProPresenter.UI.Thumbnails
{
    /// <summary>A slide's thumbnail in the presentation view: the slide it shows, at its size.</summary>
    public class Thumbnail : ContentControl
    {
        /// <summary>What the thumbnail shows (an ArrangedCue in the presentation view).</summary>
        public object Source { get; set; }

        /// <summary>The size of the box the thumbnail sits in.</summary>
        public Vector2<double> ContainerSize => new Vector2<double>(ActualWidth, ActualHeight);

        /// <summary>The size the slide is drawn at.</summary>
        public new Vector2<double> RenderSize => new Vector2<double>(base.RenderSize.Width, base.RenderSize.Height);
    }
}
