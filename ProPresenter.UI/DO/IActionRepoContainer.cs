using System.Collections.Generic;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO
{
    /// <summary>A list of action holders (slides of a presentation, macros) that new holders are inserted into.</summary>
    public interface IActionRepoContainer
    {
        /// <summary>
        /// The container's undo stack, open to callers so they can record their steps with its
        /// changes.
        /// </summary>
        UndoStack UndoStack { get; }

        /// <summary>Inserts the holders before or after the target; at the end without a target.</summary>
        void Insert(IEnumerable<IActionRepository> repos, IActionRepository target, bool before);
    }
}
