using System;
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The Resi settings of a capture, and what quitting does while Resi streams or uploads.</summary>
    public interface IResiCaptureVM
    {
        event Action ShowResiPreferences;

        /// <summary>Raised when the program must quit without asking.</summary>
        event Action QuitImmediately;

        bool ResiStreaming { get; }

        bool ResiLoggedIn { get; }

        string ResiEventName { get; set; }

        ICommand ResiLoginCommand { get; }

        Pro.UI.Components.ICommand<DO.Resi.IEncoderProfile> ResiSelectEncoderProfileCommand { get; }

        /// <summary>Asks what to do with the Resi stream to quit; true when the program may quit.</summary>
        bool QuitResiStreaming();
    }
}
