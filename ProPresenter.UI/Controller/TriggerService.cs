namespace ProPresenter.Controller
{
    /// <summary>
    /// Carries out what the user or a trigger asks of the controller, noting where it came from.
    /// Each area adds its actions in TriggerService.&lt;Area&gt;.cs.
    /// </summary>
    public partial class TriggerService : ITriggering
    {
        private readonly CoreManager _manager;

        public TriggerService(CoreManager manager, TriggerSource source = TriggerSource.UI)
        {
            _manager = manager;
            Source = source;
        }

        public TriggerSource Source { get; }
    }
}
