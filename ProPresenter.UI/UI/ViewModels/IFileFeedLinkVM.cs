/*
 * Exposes a file feed link's source file path, with commands to add a source, open the file and
 * open its location.
 */
namespace ProPresenter.UI.ViewModels
{
    public interface IFileFeedLinkVM
    {
        Pro.DO.Storage.RelativePath SourceFile { get; set; }
        
        System.Windows.Input.ICommand AddFileSourceCommand { get; }
        
        System.Windows.Input.ICommand OpenFileCommand { get; }
        
        System.Windows.Input.ICommand OpenFileLocationCommand { get; }
    }
}
