/*
 * Decides whether an item of this group stays visible, testing the type filter, then the
 * customized and conflict flags, then the search text.
 */
using System;
using Pro.UI.InputActions;
using ProPresenter.DO.InputActionMap;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public partial class InputActionGroupVM
    {
        /// <summary>The show controls (clear groups, group labels, macros, props), as against the commands of the menus.</summary>
        private bool IsControlGroup => Group is ClearGroupGroup || Group is GroupLabelGroup || Group is MacroGroup || Group is PropsGroup;

        private bool FilterItem(IInputActionItemVM item)
        {
            // && binds tighter than ||, so the group is hidden only when a Control filter meets a
            // command group or a Command filter meets a control group; any other filter type lets
            // it through.
            if (_filterType == FilterType.Control && !IsControlGroup || _filterType == FilterType.Command && IsControlGroup)
            {
                return false;
            }
            // Each flag narrows the list only when it is set.
            if (_filterCustomized && !item.IsCustomized || _filterConflicts && !item.HasConflicts)
            {
                return false;
            }
            // The match ignores case, so "ctrl" finds a gesture text such as "Ctrl+K".
            return string.IsNullOrEmpty(_filterText)
                || item.Label.Contains(_filterText, StringComparison.OrdinalIgnoreCase)
                || item.KeyboardGestureText.Contains(_filterText, StringComparison.OrdinalIgnoreCase);
        }
    }
}
