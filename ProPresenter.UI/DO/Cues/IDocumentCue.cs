using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues
{
    /// <summary>An item that stands for a whole document (a presentation in a playlist).</summary>
    public interface IDocumentCue : IActionRepoContainer
    {
        DocumentAction DocumentAction { get; }

        /// <summary>The presentation's undo stack, where an item has none of its own.</summary>
        UndoStack IActionRepoContainer.UndoStack => DocumentAction?.Presentation?.UndoStack;

        /// <summary>Slides made from dropped actions go into the presentation.</summary>
        void IActionRepoContainer.Insert(IEnumerable<IActionRepository> repos, IActionRepository target, bool before)
        {
            DocumentAction.Presentation.InsertCues(repos.OfType<SlideCue>(), target as SlideCue, before);
        }
    }
}
