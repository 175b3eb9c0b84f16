using ProPresenter.DO.Audio;
using ProPresenter.DO.LiveVideo;

namespace ProPresenter.DO
{
    public static partial class OutputVault
    {
        public static AudioInputCollection AvailableAudioInputs { get; } = new AudioInputCollection();

        public static LiveVideoInputCollection AvailableLiveVideoInputs { get; } = new LiveVideoInputCollection();
    }
}
