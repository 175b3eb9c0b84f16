using System.Collections.ObjectModel;

namespace ProPresenter.DO.Audio
{
    public class AudioInputCollection : ObservableCollection<AudioInput>
    {
        /// <summary>Adds an audio input at the end and returns it.</summary>
        public AudioInput AddInput()
        {
            var input = new AudioInput { Name = $"Audio Input {Count + 1}" };
            Add(input);
            return input;
        }

        public void RemoveInput(AudioInput input) => Remove(input);
    }
}
