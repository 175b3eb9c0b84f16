/*
 * Declares one key mapping action for display: its current and default VirtualKeyGesture, each
 * also as text, flags for customized and conflicting, two message strings, and commands; only
 * ChangeKeyboardGestureCommand takes a parameter, the KeyboardGestureCommandParameter.
 */
using System.Windows.Input;
using Pro.UI.Components;
using Pro.UI.InputActions;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>An action of the key mapping: its shortcut, default and conflicts.</summary>
    public interface IInputActionItemVM
    {
        InputActionType Type { get; }
        string Label { get; }
        VirtualKeyGesture DefaultKeyboardGesture { get; }
        VirtualKeyGesture KeyboardGesture { get; }
        string DefaultKeyboardGestureText { get; }
        string KeyboardGestureText { get; }
        bool HasConflicts { get; }
        bool IsCustomized { get; }
        string ConflictMessage { get; }
        string DetailText { get; }
        ICommand<KeyboardGestureCommandParameter> ChangeKeyboardGestureCommand { get; }
        ICommand ClearKeyboardGestureCommand { get; }
        ICommand ShowConflictsCommand { get; }
    }
}
