/*
 * Exposes a single settable flag for ignoring looping.
 */
namespace ProPresenter.UI.ViewModels
{
    public interface IIgnoreLoopVM
    {
        bool IgnoreLooping { get; set; }
    }
}
