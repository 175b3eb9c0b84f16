/*
 * Text style commands: copy and paste a style for a given TargetStrategy, and apply the text style
 * to all slides.
 */
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ITextStyleVM
    {
        ICommand<TargetStrategy> CopyTextStyleCommand { get; }
        ICommand<TargetStrategy> PasteTextStyleCommand { get; }
        ICommand ApplyTextStyleToAllSlidesCommand { get; }
    }
}
