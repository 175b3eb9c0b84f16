using Pro.Common.Logging;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>Shows the prop on the props layer.</summary>
        public void TriggerProp(ArrangedCue prop)
        {
            Log.Info("Trigger prop {0} ({1})", prop.Source.Name, Source);
            _manager.ShowProp(prop);
        }

        /// <summary>Takes the prop off the props layer.</summary>
        public void ClearProp(ArrangedCue prop)
        {
            Log.Info("Clear prop {0} ({1})", prop.Source.Name, Source);
            _manager.HideProp(prop);
        }
    }
}
