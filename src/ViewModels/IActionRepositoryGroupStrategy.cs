using ProPresenter.DO;
using System.Collections.Generic;
using ProPresenter.DO.Actions;

namespace ProPresenter.ViewModels
{
    /// <summary>Puts new holders under a group label (the slides made from one folder of files).</summary>
    public interface IActionRepositoryGroupStrategy
    {
        void AssignGroup(IActionRepoContainer repoContainer, string grouping, IEnumerable<IActionRepository> repos);
    }
}
