using System.Collections.Generic;
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Print;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The print window's view model: what to print, the printer settings, preview and print.</summary>
    public interface IPrintVM
    {
        PrintOptions PrintOptions { get; }

        ICommand OpenPrintSettingCommand { get; }

        ICommand OpenPreviewCommand { get; }

        ICommand PrintCommand { get; }

        ICommand<IEnumerable<IDocumentCue>> SetPrintTargetCommmand { get; }
    }
}
