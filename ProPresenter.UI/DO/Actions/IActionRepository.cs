using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pro.DO.Triggering;

namespace ProPresenter.DO.Actions
{
    /// <summary>Something that holds actions and runs them when triggered: a slide or a macro.</summary>
    public interface IActionRepository
    {
        ObservableCollection<ActionBase> Actions { get; }

        bool CanAddAction(ActionType actionType);

        /// <summary>Whether an action made from the item (a timer, a message, a macro, ...) can be added.</summary>
        bool CanAddAction(object item);

        /// <summary>Whether the action can take the data (its target) here.</summary>
        bool CanAssignData(object data, ActionBase action);

        /// <summary>Whether the action can be added, in place of the one of its kind already there where only one is allowed.</summary>
        bool CanReplace(ActionBase action);

        void AddAction(ActionBase action);

        void RemoveAction(ActionBase action);

        void RemoveActions(IEnumerable<ActionBase> actions);
    }
}
