/*
 * Shows the active media cue's editable name and read-only file path, type, duration and frame
 * rate, with commands to update, show the file and set to current frame.
 */
using System.Windows.Input;
using Pro.Common.Time;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels.CueInspector
{
    public partial interface IInfoVM
    {
        MediaCue ActiveMediaCue { get; set; }

        string Name { get; set; }

        string FilePath { get; }

        string FileType { get; }

        TimeSlice Duration { get; }

        double FPS { get; }

        ICommand UpdateMediaCommand { get; }

        ICommand ShowFileCommand { get; }

        ICommand SetToCurrentFrameCommand { get; }
    }
}
