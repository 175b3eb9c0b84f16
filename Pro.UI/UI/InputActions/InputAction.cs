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

        public InputAction(string accessPath, VirtualKeyGesture defaultKeyboardGesture = null)
        {
            AccessPath = accessPath;
            DefaultKeyboardGesture = defaultKeyboardGesture;
            BindCommand = new RoutedUICommand(Label, accessPath.Replace(" ", string.Empty).Replace("/", "_"), typeof(InputAction));
            KeyboardGesture = defaultKeyboardGesture;
        }

        /// <summary>Where the action sits, e.g. "File/New Presentation".</summary>
        public string AccessPath { get; }

        public string Label => AccessPath.Substring(AccessPath.LastIndexOf('/') + 1);

        public InputActionType Type { get; protected set; } = InputActionType.Keyboard;

        public RoutedUICommand BindCommand { get; }

        public VirtualKeyGesture DefaultKeyboardGesture { get; }

        public VirtualKeyGesture KeyboardGesture
        {
            get => _keyboardGesture;
            set => SetValue(nameof(KeyboardGesture), ref _keyboardGesture, value, (o, n) =>
            {
                BindCommand.InputGestures.Clear();
                if (n != null)
                {
                    BindCommand.InputGestures.Add(n);
                }
                OnPropertyChanged(nameof(IsCustomized));
            });
        }

        public bool IsCustomized => !Equals(KeyboardGesture, DefaultKeyboardGesture);
    }
}
