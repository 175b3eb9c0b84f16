/*
 * Video countdown link settings: loop handling, countdown source and format data view models.
 */
namespace ProPresenter.UI.ViewModels
{
    public interface IVideoCountdownLinkVM
    {
        IIgnoreLoopVM IgnoreLoopVM { get; }
        
        ICountdownSourceVM CountdownSourceVM { get; }
        
        IFormatDataVM FormatDataVM { get; }
    }
}
