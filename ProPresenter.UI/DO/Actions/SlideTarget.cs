using Pro.DO.Triggering;

namespace ProPresenter.DO.Actions
{
    /// <summary>The stored form of a slide destination.</summary>
    public class SlideTarget
    {
        public SlideDestinationType Destination { get; set; }

        public ActionBase ToAction() => new SlideDestinationAction { Destination = Destination, Name = Destination.ToString() };
    }
}
