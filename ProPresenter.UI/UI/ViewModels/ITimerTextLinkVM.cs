/*
 * Timer text link settings that expose only their format data view model.
 */
namespace ProPresenter.UI.ViewModels
{
    public interface ITimerTextLinkVM
    {
        IFormatDataVM FormatDataVM { get; }
    }
}
