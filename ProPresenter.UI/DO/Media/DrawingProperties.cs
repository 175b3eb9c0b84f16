using Pro.Common.Components;
using Pro.ssAPI;

namespace ProPresenter.DO.Media
{
    /// <summary>How visual media is drawn on the output.</summary>
    public class DrawingProperties : NotifyPropertyChangedBase
    {
        private ScaleBehavior _scaleBehavior;

        public ScaleBehavior ScaleBehavior
        {
            get => _scaleBehavior;
            set => SetValue(nameof(ScaleBehavior), ref _scaleBehavior, value);
        }

        private System.Windows.Media.Imaging.BitmapSource _previewImage;

        /// <summary>The file its still is read from.</summary>
        public string PreviewSource { get; set; }

        /// <summary>The media's still, read from PreviewSource when first asked for.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public System.Windows.Media.Imaging.BitmapSource PreviewImage => _previewImage ??= System.IO.File.Exists(PreviewSource) ? new System.Windows.Media.Imaging.BitmapImage(new System.Uri(System.IO.Path.GetFullPath(PreviewSource))) : null;
    }
}
