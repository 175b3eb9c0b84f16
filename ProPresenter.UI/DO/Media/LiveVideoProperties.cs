using ProPresenter.DO.LiveVideo;

namespace ProPresenter.DO.Media
{
    /// <summary>The input a live video shows.</summary>
    public class LiveVideoProperties
    {
        public LiveVideoInput Input { get; set; }
    }
}
