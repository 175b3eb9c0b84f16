/*
 * Places actions into macros. With no target, each action gets its own new macro. With a target
 * macro, only the last action is offered to it.
 */
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Collections;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Macros;

namespace ProPresenter.ViewModels
{
    public class MacroMediaActionRepositoryProvider : IActionRepositoryProvider
    {
        #region IActionRepositoryProvider

        public IEnumerable<IActionRepository> GetRepos(IActionRepository targetRepo,
            IEnumerable<Pro.DO.Triggering.ActionBase> actions)
        {
            var repos = targetRepo == null
                ? actions.Select(a => (new ProPresenterMacro(), a))
                : (targetRepo as ProPresenterMacro, actions.LastOrDefault())
                .ToEnumerable();

            foreach (var (macro, action) in repos)
            {
                // CanReplace gates AddAction. A rejected action leaves the macro unchanged, but
                // the macro is still yielded.
                if (macro.CanReplace(action)) { macro.AddAction(action); }

                yield return macro;
            }
        }

        #endregion
    }
}
