/*
 * Passes through the audio and live video input lists kept in display preferences, reading them on
 * each access.
 */
using ProPresenter.DO.Audio;
using ProPresenter.DO.LiveVideo;

namespace ProPresenter.DO
{
    public static partial class OutputVault
    {
        public static AudioInputCollection AvailableAudioInputs => Preferences.Display.Settings.AudioInputs;

        public static LiveVideoInputCollection AvailableLiveVideoInputs => Preferences.Display.Settings.VideoInputs;
    }
}
