using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues
{
    /// <summary>Drops on the presentation's slides are undone on its stack.</summary>
    public partial class DocumentCue
    {
        UndoStack IActionRepoContainer.UndoStack => DocumentAction.Presentation?.UndoStack;
    }
}
