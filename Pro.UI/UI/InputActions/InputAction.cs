using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Components;

namespace Pro.UI.InputActions
{
    /// <summary>
    /// Something the user can do from a menu or a shortcut: its routed command, carrying its current keyboard shortcut.
    /// </summary>
    public partial class InputAction : NotifyPropertyChangedBase
    {
        private VirtualKeyGesture _keyboardGesture;
        private RoutedUICommand _bindCommand;
        private bool _hasBindCommand; // kept apart so that changing a shortcut touches no WPF type before a view asked for the command
        private IReadOnlyList<InputAction> _conflicts = Array.Empty<InputAction>();

        public InputAction(string accessPath, VirtualKeyGesture defaultKeyboardGesture = null)
        {
            AccessPath = accessPath;
            DefaultKeyboardGesture = defaultKeyboardGesture;
            _keyboardGesture = defaultKeyboardGesture;
        }

        /// <summary>Says whether a shortcut the user gave was taken (false: a text key without Ctrl or Alt).</summary>
        public event Action<bool> DidUpdateKeyGesture;

        /// <summary>Where the action sits, e.g. "File/New Presentation".</summary>
        public string AccessPath { get; }

        public string Label => AccessPath.Substring(AccessPath.LastIndexOf('/') + 1);

        public InputActionType Type { get; protected set; } = InputActionType.Keyboard;

        /// <summary>The routed command that menus and bindings use; its input gesture follows the shortcut.</summary>
        public RoutedUICommand BindCommand => _bindCommand ??= CreateBindCommand();

        public VirtualKeyGesture DefaultKeyboardGesture { get; }

        /// <summary>The shortcut; a text key without Ctrl or Alt is refused unless the action is MIDI.</summary>
        public VirtualKeyGesture KeyboardGesture
        {
            get => _keyboardGesture;
            set
            {
                var accepted = value == null || (value.Modifiers & (KeyModifiers.Control | KeyModifiers.Alt)) != 0 || !value.Key.TypesText() || Type == InputActionType.MIDI;
                if (accepted)
                {
                    SetValue(nameof(KeyboardGesture), ref _keyboardGesture, value, (o, n) =>
                    {
                        if (_hasBindCommand)
                        {
                            UpdateBindGestures();
                        }
                        OnPropertyChanged(nameof(IsCustomized));
                    });
                }
                DidUpdateKeyGesture?.Invoke(accepted);
            }
        }

        public bool IsCustomized => !Equals(KeyboardGesture, DefaultKeyboardGesture);

        /// <summary>The other actions with the same shortcut.</summary>
        public IReadOnlyList<InputAction> Conflicts => _conflicts;

        public bool HasConflicts => _conflicts.Count > 0;

        /// <summary>Keeps the actions of <paramref name="all"/> that share this one's shortcut as its conflicts.</summary>
        public void UpdateConflicts(IEnumerable<InputAction> all)
        {
            var conflicts = KeyboardGesture == null ? new List<InputAction>() : all.Where(a => a != this && Equals(a.KeyboardGesture, KeyboardGesture)).ToList();
            if (conflicts.SequenceEqual(_conflicts))
            {
                return;
            }
            _conflicts = conflicts;
            OnPropertyChanged(nameof(Conflicts));
            OnPropertyChanged(nameof(HasConflicts));
        }

        private RoutedUICommand CreateBindCommand()
        {
            var command = new RoutedUICommand(Label, AccessPath.Replace(" ", string.Empty).Replace("/", "_"), typeof(InputAction));
            _hasBindCommand = true;
            if (KeyboardGesture != null)
            {
                command.InputGestures.Add(new VirtualKeyInputGesture(KeyboardGesture));
            }
            return command;
        }

        private void UpdateBindGestures()
        {
            _bindCommand.InputGestures.Clear();
            if (KeyboardGesture != null)
            {
                _bindCommand.InputGestures.Add(new VirtualKeyInputGesture(KeyboardGesture));
            }
        }
    }
}
