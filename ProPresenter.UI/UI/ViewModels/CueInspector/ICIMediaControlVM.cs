/*
 * Drives playback in the cue inspector for ActiveMediaCue: play and pause commands, the current
 * and remaining time as text, and SetToCurrentFrame.
 */
using System.Windows.Input;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels.CueInspector
{
    public interface ICIMediaControlVM
    {
        MediaCue ActiveMediaCue { get; set; }

        string CurrentTimeStr { get; }

        string RemainingTimeStr { get; }

        ICommand PlayCIMediaCommand { get; }

        ICommand PauseCIMediaCommand { get; }

        /// <summary>Makes the media's thumbnail from the frame shown now.</summary>
        void SetToCurrentFrame();
    }
}
