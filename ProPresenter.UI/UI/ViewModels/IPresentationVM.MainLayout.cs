/*
 * Adds three parameterless slide commands, named as in IMainLayoutVM too.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationVM
    {
        ICommand TriggerNextSlideCommand { get; }
        ICommand TriggerPreviousSlideCommand { get; }
        ICommand AddSlideCommand { get; }
    }
}
