/*
 * Groups three sub-view-models for a video countdown link. Each is built over the same
 * selected-element collection and records its own undo action types.
 */
using Pro.Editor;
using ProPresenter.DO;
using ProPresenter.UI.ViewModels;
using System.Collections.ObjectModel;

namespace ProPresenter.ViewModels
{
    public class VideoCountdownLinkVM : IVideoCountdownLinkVM
    {
        public IIgnoreLoopVM IgnoreLoopVM { get; }

        public ICountdownSourceVM CountdownSourceVM { get; }

        public IFormatDataVM FormatDataVM { get; }

        public VideoCountdownLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            IgnoreLoopVM = new IgnoreLoopVM(selectedElements, UndoActionTypes.VideoCountdownLink_IgnoreLooping);
            CountdownSourceVM = new CountdownSourceVM(selectedElements, UndoActionTypes.VideoCountdownLink_ColorChanged);
            // The format uses a timer-text-link undo type for format changes and a video-countdown
            // type for logic changes.
            FormatDataVM = new FormatDataVM(selectedElements, UndoActionTypes.TimerTextLink_FormatChanged, UndoActionTypes.VideoCountdownLink_AvailableLogicChanged);
        }
    }
}
