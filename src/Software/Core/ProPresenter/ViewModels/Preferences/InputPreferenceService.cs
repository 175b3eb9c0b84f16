/*
 * Adds and removes live video and audio inputs in the collections that OutputVault holds, and
 * limits each kind to 64 inputs.
 */
using System;
using System.Collections.Generic;
using ProPresenter.DO;
using ProPresenter.DO.Audio;
using ProPresenter.DO.LiveVideo;
using System.Linq;

namespace ProPresenter.ViewModels.Preferences
{
    public class InputPreferenceService : IInputPreferenceService
    {
        public IEnumerable<LiveVideoInput> AvailableLiveVideoInputs => LiveVideoInputs;

        public IEnumerable<AudioInput> AvailableAudioInputs => AudioInputs;

        private LiveVideoInputCollection LiveVideoInputs => OutputVault.AvailableLiveVideoInputs;

        private AudioInputCollection AudioInputs => OutputVault.AvailableAudioInputs;

        public LiveVideoInput AddVideoInput()
        {
            // Video inputs are added by raising InputCount, and the method returns whatever is
            // last afterward.
            ++LiveVideoInputs.InputCount;
            return LiveVideoInputs.Last();
        }

        /// <summary>
        /// The video check reads InputCount, while the audio check reads the element Count.
        /// </summary>
        public bool CanAddVideoInput() => LiveVideoInputs.InputCount < MaxInputCount;

        public AudioInput AddAudioInput() => AudioInputs.AddInput();

        public bool CanAddAudioInput() => AudioInputs.Count < MaxInputCount;

        public void RemoveInput(LiveVideoInput input) => LiveVideoInputs.RemoveInput(input);

        public void RemoveInput(AudioInput input) => AudioInputs.RemoveInput(input);

        private const int MaxInputCount = 64;
    }
}
