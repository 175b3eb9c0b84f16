using Pro.DO.Audio;

namespace ProPresenter.DO.Preferences
{
    public partial class Display
    {
        /// <summary>The audio outputs (OutputVault.AudioSettings), saved with the display settings.</summary>
        public AudioSetup Audio { get; set; } = new AudioSetup();
    }
}
