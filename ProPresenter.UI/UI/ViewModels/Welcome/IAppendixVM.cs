/*
 * Welcome appendix page: a command that fetches sample content, and its download progress.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels.Welcome
{
    public interface IAppendixVM
    {
        double DownloadProgress { get; }

        ICommand GetSampleContentCommand { get; }
    }
}
