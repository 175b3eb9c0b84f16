using System;
using ProPresenter.DO.LiveVideo;

namespace ProPresenter.UI.ViewModels.CueInspector
{
    public partial interface IInfoVM
    {
        /// <summary>Asks for the video input setup (the Input tab of the preferences) at the cue's input.</summary>
        event Action<LiveVideoInput> OpenVideoInputSetup;
    }
}
