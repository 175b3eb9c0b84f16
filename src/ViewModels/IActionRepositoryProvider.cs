using System.Collections.Generic;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;

namespace ProPresenter.ViewModels
{
    /// <summary>Puts dropped actions into a holder: the target, or new holders (slides, macros) made for them.</summary>
    public interface IActionRepositoryProvider
    {
        IEnumerable<IActionRepository> GetRepos(IActionRepository targetRepo, IEnumerable<ActionBase> actions);
    }
}
