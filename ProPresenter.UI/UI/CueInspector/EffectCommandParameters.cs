using Pro.DO.Effects;
using Pro.DO.Effects.Descriptions;

namespace ProPresenter.UI.CueInspector
{
    /// <summary>An effect to add, or to put in place of the target effect (IsReplace), or the target to remove.</summary>
    public class EffectCommandParameters
    {
        public EffectParameters TargetEffectParameters { get; set; }

        public EffectDescription NewEffect { get; set; }

        public bool IsReplace { get; set; }
    }
}
