/*
 * Adds to IMacroCollectionVM a current macro and an observable multi-selection, the actions menu
 * view model, a startup flag without setter, clipboard, duplicate, delete and startup commands, a
 * drop command taking MacroDropParameter, and TriggerStartupMacro, which is called as a method
 * rather than through a command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.UI.Macros;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMacroCollectionVM
    {
        IMacroItemVM SelectedMacro { get; set; }

        ObservableCollection<IMacroItemVM> SelectedMacros { get; }

        IActionsMenuVM ActionsMenuVM { get; }

        bool TriggerOnStartup { get; }

        ICommand AddMacroCommand { get; }

        ICommand CopyCommand { get; }

        ICommand CutCommand { get; }

        ICommand PasteCommand { get; }

        ICommand DuplicateMacroCommand { get; }

        ICommand DeleteMacroCommand { get; }

        ICommand TriggerOnStartupCommand { get; }

        ICommand<MacroDropParameter> DropActionCommand { get; }

        void TriggerStartupMacro();
    }
}
