using System.Collections.Generic;
using System.Linq;
using Pro.DO.Effects.Descriptions;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO
{
    public static partial class OutputVault
    {
        /// <summary>The effects the renderer offers.</summary>
        public static IEnumerable<EffectDescription> AvailableEffects => ProCoreInstance.EffectDescriptions
            .Select(e => new EffectDescription { ID = e.Key, Name = e.Key, Parameters = new Dictionary<string, double>(e.Value) });
    }
}
