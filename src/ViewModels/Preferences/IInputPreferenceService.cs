using System.Collections.Generic;
using ProPresenter.DO.Audio;
using ProPresenter.DO.LiveVideo;

namespace ProPresenter.ViewModels.Preferences
{
    /// <summary>The live-video and audio inputs that the Input tab of the preferences adds and removes.</summary>
    public interface IInputPreferenceService
    {
        IEnumerable<LiveVideoInput> AvailableLiveVideoInputs { get; }
        IEnumerable<AudioInput> AvailableAudioInputs { get; }

        LiveVideoInput AddVideoInput();
        bool CanAddVideoInput();
        AudioInput AddAudioInput();
        bool CanAddAudioInput();
        void RemoveInput(LiveVideoInput input);
        void RemoveInput(AudioInput input);
    }
}
