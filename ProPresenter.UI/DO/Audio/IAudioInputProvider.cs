namespace ProPresenter.DO.Audio
{
    /// <summary>Gives the audio inputs that slide actions can turn on.</summary>
    public interface IAudioInputProvider
    {
        AudioInputCollection AudioInputs { get; }
    }
}
