using Pro.Common.Time;

namespace ProPresenter.Controller
{
    /// <summary>The fade of the audio layer: how long a track fades in and out.</summary>
    public class AudioTransition
    {
        public TimeSlice Duration { get; set; }
    }
}
