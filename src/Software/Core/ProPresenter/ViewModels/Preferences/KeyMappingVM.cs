using System;
using System.Collections.Specialized;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.InputActions;
using ProPresenter.DO.InputActionMap;
using ProPresenter.UI.ViewModels;
using System.Linq;
using System.Windows.Input;

namespace ProPresenter.ViewModels.Preferences
{
	public class KeyMappingVM : LinkedNotifyPropertyChangedBase, IKeyMappingVM
	{
		public FilterType FilterType
		{
			get => _filterType;
			private set => SetValue(nameof(FilterType), ref _filterType, value, () => FilterCommands());
		}

		public bool FilterCustomized
		{
			get => _filterCustomized;
			set => SetValue(nameof(FilterCustomized), ref _filterCustomized, value, () => FilterCommands());
		}

		public bool FilterConflicts
		{
			get => _filterConflicts;
			set => SetValue(nameof(FilterConflicts), ref _filterConflicts, value, () => FilterCommands());
		}

		public string FilterText
		{
			get => _filterText;
			set => SetValue(nameof(FilterText), ref _filterText, value, () => FilterCommands());
		}

		public INotifyEnumerableChanged<IInputActionGroupVM> InputActionGroups => _inputActionGroups;

		public IInputActionItemVM SelectedItem
		{
			get => _selectedItem;
			set => SetValue(nameof(SelectedItem), ref _selectedItem, value);
		}

		/// <summary>
		/// Displayed on the button while preferences are open.
		/// The functionality requires cross-reference between every command and every control item making it expensive
		/// Because of that, it should not be shown as a property or in the filter
		/// </summary>
		public string ConflictButtonContent
		{
			get
			{
				int count = InputActions
					.SelectMany(g => g)
					.OfType<InputAction>()
					.Count(i => i.HasConflicts);
				if (count <= 0)
					return LocalizedStrings.Get("KEYMAPPING_PREFERENCES_FILTER_CONFLICTS_title");
				return LocalizedStrings.Get("KEYMAPPING_PREFERENCES_FILTER_CONFLICTS_NUMBER_title", count);
			}
		}

		public ICommand<FilterType> SetFilterTypeCommand => new RelayCommand<FilterType>(OnSetFilterTypeCommand);

		public ICommand ResetAllCommand => new RelayCommand(OnResetAllCommand);

		public KeyMappingVM(IKeyGesturePrompt prompt = null)
		{
			_prompt = prompt ?? new KeyGesturePrompt();
			// Link to the instance of the InputActions
			_inputActionGroups = new PairedCollection<InputActionGroupBase, IInputActionGroupVM>(
				InputActions,
				c => new InputActionGroupVM(c, _prompt, () => FilterConflicts = true));

			LinkProperties(nameof(IInputActionItemVM.HasConflicts), nameof(ConflictButtonContent));
			InputActions.ForEach(g => g.CollectionChanged += Group_CollectionChanged);
			InputActions.ForEach(g => g.OfType<InputAction>().ForEach(LinkInputAction));
			FilterCommands();
		}

		private void Group_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Unlink removed
			e.OldItems?.OfType<InputAction>()?.ForEach(UnlinkInputAction);
			// Link Added
			e.NewItems?.OfType<InputAction>()?.ForEach(LinkInputAction);

			// Apply active filter
			FilterCommands();
			// Update Conflict button
			OnPropertyChanged(nameof(ConflictButtonContent));
		}

		// Causes each command to be considered by the active filter for presenting to the UI.
		private void FilterCommands()
		{
			_inputActionGroups.ForEach(i => i.ApplyFilter(FilterType, FilterCustomized, FilterConflicts, FilterText));
		}

		private void OnSetFilterTypeCommand(FilterType filterType)
		{
			FilterType = filterType;
		}

		private void OnResetAllCommand()
		{
			if (_prompt.ShowResetAllConfirmation())
				InputActions.ResetAll();
		}


		#region Input Action Linking

		/// <summary>
		/// Links to an input action to allow internal linked properties to cascade
		/// </summary>
		private void LinkInputAction(InputAction i) => i.PropertyChanged += RaiseLinkedValues;

		/// <summary>
		/// Unlinks from an input action
		/// </summary>
		private void UnlinkInputAction(InputAction i) => i.PropertyChanged -= RaiseLinkedValues;

		#endregion

		private FilterType _filterType = FilterType.ControlAndCommand;
		private string _filterText = string.Empty;
		private bool _filterCustomized;
		private bool _filterConflicts;
		private readonly IKeyGesturePrompt _prompt;
		private readonly PairedCollection<InputActionGroupBase, IInputActionGroupVM> _inputActionGroups;
		private IInputActionItemVM _selectedItem;

		private InputActions InputActions => InputActions.Instance;
	}
}
