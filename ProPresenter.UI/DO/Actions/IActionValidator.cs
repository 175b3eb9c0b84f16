using System.Collections.Generic;
using Pro.DO.Triggering;

namespace ProPresenter.DO.Actions
{
    public interface IActionValidator
    {
        /// <summary>Whether every action's target is there; the message names those that are missing.</summary>
        bool Validate(IEnumerable<ActionBase> actions, out string message);
    }
}
