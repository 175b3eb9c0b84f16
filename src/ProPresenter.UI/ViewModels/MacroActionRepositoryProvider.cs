/*
 * Collects the given actions into one repository, either the target or a new macro, and yields it
 * as the only result.
 */
using System.Collections.Generic;
using Pro.DO.Macros;
using ProPresenter.DO.Macros;
using Pro.DO.Triggering;
using System.Runtime.CompilerServices;
using ProPresenter.DO.Actions;

namespace ProPresenter.ViewModels {
    public class MacroActionRepositoryProvider : IActionRepositoryProvider {
        public IEnumerable<IActionRepository> GetRepos(IActionRepository targetRepo, IEnumerable<ActionBase> actions) {
            // Because this is an iterator, nothing runs until the result is enumerated; a null
            // target gets a fresh macro.
            var macro = targetRepo ?? new ProPresenterMacro();
            foreach (var act in actions) {
                // Actions for which CanReplace is false are skipped.
                if (macro.CanReplace(act)) {
                    macro.AddAction(act);
                }
            }
            yield return macro;
        }
    }
}
