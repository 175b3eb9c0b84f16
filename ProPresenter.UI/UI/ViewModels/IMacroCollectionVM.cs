using System.Collections.ObjectModel;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.UI.Components;
using ProPresenter.UI.Macros;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMacroCollectionVM
    {
        INotifyEnumerableChanged<IMacroItemVM> Macros { get; }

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

        ICommand<IMacroItemVM> TriggerMacroCommand { get; }

        ICommand<MacroDropParameter> DropActionCommand { get; }

        void TriggerStartupMacro();
    }
}
