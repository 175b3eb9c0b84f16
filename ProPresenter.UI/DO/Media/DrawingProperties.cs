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

        /// <summary>The file its still is read from.</summary>
        public string PreviewSource { get; set; }
    }
}
