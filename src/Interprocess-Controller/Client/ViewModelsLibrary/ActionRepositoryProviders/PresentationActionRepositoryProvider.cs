/*
 * Collects actions into a single slide cue: the given target, or a new cue over a blank custom
 * slide when the target is null.
 */
using System.Collections.Generic;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.ViewModels
{
    public class PresentationActionRepositoryProvider : IActionRepositoryProvider
    {
        #region IActionRepositoryProvider

        public IEnumerable<IActionRepository> GetRepos(IActionRepository targetRepo,
            IEnumerable<Pro.DO.Triggering.ActionBase> actions)
        {
            var repo = targetRepo ?? new SlideCue(new CustomSlide());

            foreach (var action in actions)
            {
                // Actions are offered in order, and ones the cue cannot replace are skipped. The
                // one cue is yielded afterwards even if it took none.
                if (repo.CanReplace(action)) { repo.AddAction(action); }
            }

            yield return repo;
        }

        #endregion
    }
}
