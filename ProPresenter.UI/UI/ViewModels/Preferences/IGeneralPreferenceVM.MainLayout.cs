using System;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.UI.ViewModels.Preferences
{
    public partial interface IGeneralPreferenceVM
    {
        /// <summary>Raised with the undo stack that Undo acts on while the tab is edited.</summary>
        event Action<UndoStack> StackChanged;
    }
}
