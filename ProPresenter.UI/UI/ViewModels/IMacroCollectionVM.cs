/*
 * Declares IMacroCollectionVM's observable macro list and a command taking the IMacroItemVM to
 * trigger.
 */
using Pro.Common.Collections;
using Pro.UI.Components;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMacroCollectionVM
    {
        INotifyEnumerableChanged<IMacroItemVM> Macros { get; }
        ICommand<IMacroItemVM> TriggerMacroCommand { get; }
    }
}
