/*
 * Holds which kind of layer to clear; the dispatcher passes it to the manager's ClearLayer.
 */
using Pro.DO.Triggering;

namespace ProPresenter.DO.Actions
{
    /// <summary>Clears one kind of layer.</summary>
    public class ClearAction : ActionBase
    {
        /// <summary>
        /// Aliased enum names share their values, so Slide and Presentation store the same value.
        /// </summary>
        private ClearType _clearType;

        public ClearType ClearType
        {
            get => _clearType;
            set => SetValue(ref _clearType, value, nameof(ClearType));
        }

        public override ActionType ActionType => ActionType.Clear;
    }
}
