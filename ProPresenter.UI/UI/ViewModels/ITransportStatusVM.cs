/*
 * Holds its view and one IPlaybackStatusVM for each layer. It also has a flag for a slide shown
 * only on the stage display, and commands that cancel the go-to-next action and that stage-only
 * state.
 */
using System.Windows.Input;
using ProPresenter.UI.TransportStatus;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The transport bars of the presentation, announcement and audio layers.</summary>
    public partial interface ITransportStatusVM
    {
        TransportStatusView View { get; set; }

        IPlaybackStatusVM PresentationStatusVM { get; }

        IPlaybackStatusVM AnnouncementStatusVM { get; }

        IPlaybackStatusVM AudioStatusVM { get; }

        bool SlideOnStageDisplayOnly { get; }

        ICommand CancelGotoNextCommand { get; }

        ICommand CancelSlideOnStageDisplayOnlyCommand { get; }
    }
}
