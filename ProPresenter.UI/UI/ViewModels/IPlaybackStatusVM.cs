/*
 * Declares one transport bar's read-only media state, with the times as ready-made strings and the
 * play position and auto-advance progress as doubles, and its commands. Scrubbing is split into
 * BeginScrubCommand, ScrubCommand taking a double, and EndScrubCommand; every other command takes
 * no parameter.
 */
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenterCore.ProCore.Interop.Triggering.Types;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>One transport bar: the media of a layer, its times and its controls.</summary>
    public partial interface IPlaybackStatusVM
    {
        bool IsEnabled { get; }

        string MediaName { get; }

        string CurrentTimeStr { get; }

        string RemainingTimeStr { get; }

        double PlayPosition { get; }

        MediaStatus PlaybackStatus { get; }

        bool WillAutoAdvance { get; }

        double AutoAdvanceProgress { get; }

        ICommand PlayCommand { get; }

        ICommand PauseCommand { get; }

        ICommand BeginScrubCommand { get; }

        ICommand<double> ScrubCommand { get; }

        ICommand EndScrubCommand { get; }

        ICommand JumpBack15SecondsCommand { get; }

        ICommand JumpForward15SecondsCommand { get; }

        ICommand GotoPositionCommand { get; }
    }
}
