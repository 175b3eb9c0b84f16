using Pro.DO.Triggering;

namespace ProPresenter.DO.Actions
{
    /// <summary>Sends the slide to a destination (the presentation or the announcement layer).</summary>
    public class SlideDestinationAction : ActionBase
    {
        private SlideDestinationType _destination;

        public SlideDestinationType Destination
        {
            get => _destination;
            set => SetValue(ref _destination, value, nameof(Destination));
        }

        public override ActionType ActionType => ActionType.SlideDestination;
    }
}
