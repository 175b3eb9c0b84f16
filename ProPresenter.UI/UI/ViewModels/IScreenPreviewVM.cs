/*
 * Screen preview view model member that exposes its capture view model.
 */
namespace ProPresenter.UI.ViewModels
{
    public partial interface IScreenPreviewVM
    {
        ICaptureVM CaptureVM { get; }
    }
}
