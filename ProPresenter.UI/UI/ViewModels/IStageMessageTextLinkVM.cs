namespace ProPresenter.UI.ViewModels
{
    public interface IStageMessageTextLinkVM
    {
        bool ShouldFlash { get; set; }

        // FlashColor (a WPF colour) is bound on the VM itself, so that the editors load without WPF.
    }
}
