/*
 * Adds two settable view flags, the active playlist item, and commands: TriggerHotkeyCommand takes
 * a WPF Key, TriggerNumberCommand an int, and the navigation commands none.
 */
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationVM
    {
        bool HideBackgroundImage { get; set; }
        bool ForceFlipView { get; set; }
        ProPresenterCue ActivePlaylistItem { get; }
        ICommand<Key> TriggerHotkeyCommand { get; }
        ICommand<int> TriggerNumberCommand { get; }
        ICommand GoToNextPresentationCommand { get; }
        ICommand GoToPreviousPresentationCommand { get; }
    }
}
