using Pro.Common.Collections;
using Pro.UI.InputActions;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>A group of the key mapping: its actions, and those its filter lets through.</summary>
    public interface IInputActionGroupVM
    {
        bool IsExpanded { get; set; }
        string Label { get; }
        INotifyEnumerableChanged<IInputActionItemVM> InputActions { get; }
        INotifyEnumerableChanged<IInputActionItemVM> FilteredInputActions { get; }

        void ApplyFilter(FilterType filterType, bool filterCustomized, bool filterConflicts, string filterText);
    }
}
