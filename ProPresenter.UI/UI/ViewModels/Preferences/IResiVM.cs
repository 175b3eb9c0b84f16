using System;

namespace ProPresenter.UI.ViewModels.Preferences
{
    public partial interface IResiVM
    {
        bool ResiStreaming { get; }

        /// <summary>Raised when the program must quit without asking.</summary>
        event Action QuitImmediately;

        /// <summary>Asks to stop the Resi stream to quit; true when the user agrees.</summary>
        bool QuitResiStreaming();
    }
}
