using ProPresenter.DO.Audio;
using ProPresenter.DO.LiveVideo;

namespace ProPresenter.DO.Preferences
{
    public partial class Display
    {
        /// <summary>The audio inputs (OutputVault.AvailableAudioInputs), saved with the display settings.</summary>
        public AudioInputCollection AudioInputs { get; set; } = new AudioInputCollection();

        /// <summary>The live-video inputs (OutputVault.AvailableLiveVideoInputs), saved with the display settings.</summary>
        public LiveVideoInputCollection VideoInputs { get; set; } = new LiveVideoInputCollection();
    }
}
