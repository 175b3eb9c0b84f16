using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The link of a shape's fill to live content; its changes go on the shape's undo stack.</summary>
    public class FillLink : NotifyPropertyChangedBase
    {
        private readonly ReversibleObject _owner;
        private ILinkedFillObject _linkedObject;

        /// <summary>Raised when the linked object is replaced or one of its settings changes.</summary>
        public event System.Action LinkObjectUpdated;

        public FillLink(ReversibleObject owner)
        {
            _owner = owner;
        }

        /// <summary>The content the fill shows; null when the fill is the shape's own.</summary>
        public ILinkedFillObject LinkedObject
        {
            get => _linkedObject;
            set
            {
                var old = _linkedObject;
                if (value != null)
                {
                    value.UndoStack = _owner.UndoStack;
                }
                if (SetValue(nameof(LinkedObject), ref _linkedObject, value))
                {
                    if (old != null)
                    {
                        old.PropertyChanged -= LinkedObject_PropertyChanged;
                    }
                    if (value != null)
                    {
                        value.PropertyChanged += LinkedObject_PropertyChanged;
                    }
                    OnPropertyChanged(nameof(IsEnabled));
                    _owner.UndoStack?.Record(() => LinkedObject = old, () => LinkedObject = value);
                    LinkObjectUpdated?.Invoke();
                }
            }
        }

        private bool _isShown = true;

        /// <summary>Whether the linked content shows: linked, and not hidden with the shape's fill.</summary>
        public bool IsEnabled
        {
            get => LinkedObject != null && _isShown;
            set
            {
                var old = _isShown;
                if (SetValue(nameof(IsEnabled), ref _isShown, value))
                {
                    _owner.UndoStack?.Record(() => IsEnabled = old, () => IsEnabled = value);
                }
            }
        }

        private void LinkedObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => LinkObjectUpdated?.Invoke();
    }
}
