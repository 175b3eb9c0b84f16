/*
 * Lists the effect descriptions that can be applied and the effects on the active media cue.
 * Update and remove take EffectCommandParameters, while the remove-all and save-as-preset commands
 * take no typed parameter.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Pro.DO.Effects;
using Pro.DO.Effects.Descriptions;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels.CueInspector
{
    public interface IEffectsVM
    {
        MediaCue ActiveMediaCue { get; set; }

        IEnumerable<EffectDescription> AvailableEffects { get; }

        EffectsCollection MediaEffects { get; }

        ICommand RemoveAllEffectsCommand { get; }

        ICommand SaveAsNewEffectPresetCommand { get; }

        Pro.UI.Components.ICommand<ProPresenter.UI.CueInspector.EffectCommandParameters> UpdateEffectCommand { get; }

        Pro.UI.Components.ICommand<ProPresenter.UI.CueInspector.EffectCommandParameters> RemoveEffectCommand { get; }
    }
}
