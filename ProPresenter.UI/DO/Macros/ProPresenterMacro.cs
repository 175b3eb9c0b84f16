using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Pro.DO.Macros;
using Pro.Editor.Macros;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Macros
{
    /// <summary>A macro of the program: its actions run in order when it is triggered.</summary>
    [JsonConverter(typeof(MacroJsonConverter))]
    public class ProPresenterMacro : Macro, IActionRepository
    {
        public bool CanAddAction(ActionType actionType) => actionType != ActionType.MediaCue && actionType != ActionType.SlideDestination;

        /// <summary>Any item can be added but the macro itself (a macro can't call itself).</summary>
        public bool CanAddAction(object item) => item != null && !ReferenceEquals(item, this);

        public bool CanAssignData(object data, ActionBase action) => action != null && Actions.Contains(action) && CanAddAction(data);

        /// <summary>A macro takes any action of a kind it can hold but one that triggers the macro itself.</summary>
        public bool CanReplace(ActionBase action) => action != null && CanAddAction(action.ActionType) && !(action is MacroAction m && m.MacroID == ID);

        public void RemoveAction(ActionBase action) => Actions.Remove(action);

        public void RemoveActions(IEnumerable<ActionBase> actions) => actions.ToList().ForEach(a => Actions.Remove(a));
    }
}
