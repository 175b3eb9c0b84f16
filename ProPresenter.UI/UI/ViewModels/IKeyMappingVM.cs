/*
 * Declares the key mapping window's filters, action groups, selected action and conflict button
 * text. FilterType has no setter, but SetFilterTypeCommand takes a FilterType; the four filter
 * values match the arguments of IInputActionGroupVM.ApplyFilter.
 */
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.UI.Components;
using Pro.UI.InputActions;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The key mapping window: the shortcuts by group, their filters and conflicts.</summary>
    public interface IKeyMappingVM
    {
        FilterType FilterType { get; }
        bool FilterCustomized { get; set; }
        bool FilterConflicts { get; set; }
        string FilterText { get; set; }
        INotifyEnumerableChanged<IInputActionGroupVM> InputActionGroups { get; }
        IInputActionItemVM SelectedItem { get; set; }
        string ConflictButtonContent { get; }
        ICommand<FilterType> SetFilterTypeCommand { get; }
        ICommand ResetAllCommand { get; }
    }
}
