namespace ProPresenter.UI.ViewModels
{
    public interface IStageMessageTextLinkVM
    {
        bool ShouldFlash { get; set; }
        
        System.Windows.Media.Color FlashColor { get; set; }
    }
}
