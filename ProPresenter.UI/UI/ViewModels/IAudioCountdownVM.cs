namespace ProPresenter.UI.ViewModels
{
    public interface IAudioCountdownVM
    {
        IIgnoreLoopVM IgnoreLoopVM { get; }
        
        IFormatDataVM FormatDataVM { get; }
    }
}
