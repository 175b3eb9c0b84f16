/*
 * Wraps one InputAction for the key-mapping preferences. It exposes the action's gestures, tooltip
 * texts and conflict state, and commands to record, clear or inspect a shortcut. Property changes
 * on the action are mapped onto this view model's names, and a HasConflicts change also refreshes
 * the derived message texts. Recording a keystroke builds a VirtualKeyGesture and assigns it to
 * the action. The action's DidUpdateKeyGesture report then decides whether a modifier prompt is
 * shown.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.InputActions;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public class InputActionItemVM : LinkedNotifyPropertyChangedBase, IInputActionItemVM
	{
		private IKeyGesturePrompt _prompt;
		private readonly Action _showConflicts;

		public InputActionType Type => Action.Type;
		public string Label => Action.AccessPath;

		public VirtualKeyGesture DefaultKeyboardGesture => Action.DefaultKeyboardGesture;
		public VirtualKeyGesture KeyboardGesture => Action.KeyboardGesture;

		public string DefaultKeyboardGestureText => Action.DefaultKeyboardGesture != null
			? LocalizedStrings.Get("KEYMAPPING_PREFERENCES_DEFAULT_SHORTCUT_KEYBOARD_EQUIVALENT_tooltip", Action.DefaultKeyboardGesture.GestureText)
			: LocalizedStrings.Get("KEYMAPPING_PREFERENCES_DEFAULT_SHORTCUT_NONE_tooltip");

		public string KeyboardGestureText => Action.KeyboardGesture?.GestureText ?? string.Empty;

		public bool HasConflicts => Action.HasConflicts;
		public bool IsCustomized => Action.IsCustomized;

		/// <summary>
		/// The message holds the current gesture text and the conflicting actions' labels joined
		/// with commas, such as "A,B" for two conflicts.
		/// </summary>
		public string ConflictMessage => HasConflicts
			? LocalizedStrings.Get("KEYMAPPING_PREFERENCES_VALIDATION_CONFLICT_message", KeyboardGestureText, string.Join(",", Action.Conflicts.Select(a => a.Label).ToArray()))
			: string.Empty;

		public string DetailText => HasConflicts
			? ConflictMessage
			: DefaultKeyboardGestureText;

		public ICommand<KeyboardGestureCommandParameter> ChangeKeyboardGestureCommand => new RelayCommand<KeyboardGestureCommandParameter>(OnChangeKeyboardGestureCommand);
		public ICommand ClearKeyboardGestureCommand => new RelayCommand(OnClearKeyboardGestureCommand);
		public ICommand ShowConflictsCommand => new RelayCommand(OnShowConflictsCommand);

		private InputAction Action { get; }

		public InputActionItemVM(InputAction action, IKeyGesturePrompt prompt, Action showConflicts)
		{
			Action = action;
			_prompt = prompt;
			_showConflicts = showConflicts;

			LinkProperties(nameof(InputAction.KeyboardGesture), new[] { nameof(KeyboardGesture), nameof(KeyboardGestureText) });
			LinkProperties(nameof(InputAction.DefaultKeyboardGesture), nameof(DefaultKeyboardGesture));
			LinkProperties(nameof(InputAction.IsCustomized), nameof(IsCustomized));
			LinkProperties(nameof(InputAction.AccessPath), nameof(Label));
			LinkProperties(nameof(InputAction.DefaultKeyboardGesture), nameof(DefaultKeyboardGesture));
			LinkProperties(nameof(InputAction.KeyboardGesture), nameof(KeyboardGesture));

			LinkProperties(nameof(InputAction.HasConflicts), new[] {
				nameof(HasConflicts),
				nameof(ConflictMessage),
				nameof(DefaultKeyboardGestureText),
				nameof(DetailText) });

			Action.PropertyChanged += RaiseLinkedValues;
			Action.DidUpdateKeyGesture += Action_DidUpdateKeyGesture;
		}

		private void OnChangeKeyboardGestureCommand(KeyboardGestureCommandParameter param)
		{
			var control = param.CtrlPressed;
			var alt = param.AltPressed;
			var shift = param.ShiftPressed;
			// WPF reports Key.System while Alt is held and puts the real key in SystemKey, so
			// Alt+F is read here as F.
			var key = param.Key == Key.System ? param.SystemKey : param.Key;
			var modifierKeys = ModifierKeys.None;

			if (control)
				modifierKeys |= ModifierKeys.Control;

			if (alt)
				modifierKeys |= ModifierKeys.Alt;

			// Shift on its own is not kept as a modifier: Shift+A becomes a bare A gesture, while
			// Ctrl+Shift+A keeps all three keys.
			if (shift && (alt || control))
				modifierKeys |= ModifierKeys.Shift;

			// Pressing only a modifier, such as Ctrl alone, records nothing, so the user can keep
			// holding modifiers until a real key arrives.
			if (KeyboardHelper.IsModifierKey(key) || key == Key.System)
				return;

			// A key with no supported virtual key is ignored, and the current gesture stays as it
			// was.
			if (key.IsSupported(out var virtualKey))
			{
				Action.KeyboardGesture = VirtualKeyGesture.CreateKeyGesture(virtualKey, modifierKeys);
			}
		}

		private void Action_DidUpdateKeyGesture(bool success)
		{
			// A failed gesture update asks for a modifier, except for MIDI actions; when no prompt
			// was supplied, nothing is shown.
			if (!success && Action.Type != InputActionType.MIDI)
			{
				_prompt?.ShowNeedsModifier(Label);
			}
		}

		private void OnClearKeyboardGestureCommand()
		{
			Action.KeyboardGesture = null;
		}

		private void OnShowConflictsCommand()
		{
			_showConflicts?.Invoke();
		}
	}
}
