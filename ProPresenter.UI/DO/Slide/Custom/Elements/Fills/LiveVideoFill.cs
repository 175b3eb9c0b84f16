/*
 * Fill showing a live video input; it starts with a fresh LiveVideoMedia, so LiveVideo is never
 * null by default.
 */
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    /// <summary>A live video input filling a shape.</summary>
    public class LiveVideoFill : Fill
    {
        private LiveVideoMedia _liveVideo = new LiveVideoMedia();

        public override FillType Type => FillType.LiveVideo;

        public LiveVideoMedia LiveVideo
        {
            get => _liveVideo;
            set => Change(ref _liveVideo, value, v => LiveVideo = v);
        }
    }
}
