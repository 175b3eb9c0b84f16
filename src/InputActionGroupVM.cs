/*
 * Presents one group of input actions. It keeps a list of per-action item view models in step with
 * the group, plus a filtered view of that list. ApplyFilter stores the four filter criteria and
 * then refreshes the filtered view, which was built with FilterItem so that it can read those
 * stored values.
 */
using System;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.UI.InputActions;
using ProPresenter.DO.InputActionMap;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public partial class InputActionGroupVM : NotifyPropertyChangedBase, IInputActionGroupVM
	{
		private readonly PairedCollection<InputAction, IInputActionItemVM> _inputActions;
		private readonly FilteredObservableCollection<IInputActionItemVM> _filteredInputActions;

		private FilterType _filterType;
		private bool _filterCustomized;
		private bool _filterConflicts;
		private bool _isExpanded = true;
		private string _filterText = string.Empty;

		public bool IsExpanded
		{
			get => _isExpanded;
			set { SetValue(ref _isExpanded, value); }
		}

		public string Label { get; }

		public INotifyEnumerableChanged<IInputActionItemVM> InputActions => _inputActions;
		public INotifyEnumerableChanged<IInputActionItemVM> FilteredInputActions => _filteredInputActions;

		public InputActionGroupBase Group { get; }

		public InputActionGroupVM(InputActionGroupBase group, IKeyGesturePrompt prompt, Action showConflicts)
		{
			Group = group;
			Label = group.Label;

			// Each InputAction in the group gets its own InputActionItemVM, sharing the same
			// prompt and conflict callback, and the paired collection keeps the two lists matched.
			_inputActions = new PairedCollection<InputAction, IInputActionItemVM>(Group, c => new InputActionItemVM(c, prompt, showConflicts));
			_filteredInputActions = new FilteredObservableCollection<IInputActionItemVM>(_inputActions, FilterItem);
		}

		public void ApplyFilter(FilterType filterType, bool filterCustomized, bool filterConflicts, string filterText)
		{
			_filterType = filterType;
			_filterText = filterText;
			_filterCustomized = filterCustomized;
			_filterConflicts = filterConflicts;

			// Refresh runs last, so FilterItem sees all four new values at once.
			_filteredInputActions.Refresh();
		}
	}
}
