using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues
{
    /// <summary>The presentation's slides, as the list that dropped actions make new slides in.</summary>
    public partial class DocumentCue : IActionRepoContainer
    {
        UndoStack IActionRepoContainer.UndoStack => DocumentAction.Presentation?.UndoStack;

        public void Insert(IEnumerable<IActionRepository> repos, IActionRepository target, bool before)
        {
            DocumentAction.Presentation.InsertCues(repos.OfType<SlideCue>(), target as SlideCue, before);
        }
    }
}
