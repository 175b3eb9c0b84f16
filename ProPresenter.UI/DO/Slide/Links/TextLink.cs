using System;
using System.ComponentModel;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The link of a shape's text to live text; its changes go on the shape's undo stack.</summary>
    public class TextLink : NotifyPropertyChangedBase
    {
        private readonly ReversibleObject _owner;
        private ILinkedTextObject _linkedObject;
        private ILinkedTextObject _lastLinkedObject;

        public TextLink(ReversibleObject owner)
        {
            _owner = owner;
        }

        /// <summary>Raised when the linked object is replaced or one of its settings changes.</summary>
        public event Action LinkObjectUpdated;

        /// <summary>The text the shape shows; null when the text is the shape's own.</summary>
        public ILinkedTextObject LinkedObject
        {
            get => _linkedObject;
            set
            {
                var old = _linkedObject;
                if (value is ReversibleObject reversible)
                {
                    reversible.UndoStack = _owner.UndoStack;
                }
                if (SetValue(nameof(LinkedObject), ref _linkedObject, value))
                {
                    if (old is INotifyPropertyChanged oldNotifier)
                    {
                        oldNotifier.PropertyChanged -= LinkedObject_PropertyChanged;
                    }
                    if (value is INotifyPropertyChanged notifier)
                    {
                        notifier.PropertyChanged += LinkedObject_PropertyChanged;
                    }
                    if (value != null)
                    {
                        _lastLinkedObject = value;
                    }
                    OnPropertyChanged(nameof(IsEnabled));
                    _owner.UndoStack?.Record(() => LinkedObject = old, () => LinkedObject = value);
                    LinkObjectUpdated?.Invoke();
                }
            }
        }

        /// <summary>Turning the link off keeps its last object, which turning it on again restores.</summary>
        public bool IsEnabled
        {
            get => LinkedObject != null;
            set
            {
                if (value == IsEnabled)
                {
                    return;
                }
                LinkedObject = value ? _lastLinkedObject ?? new SlideTextLinkedObject(SlideTargetSourceMode.CurrentSlide, SlideTextSourceMode.Text) : null;
            }
        }

        private void LinkedObject_PropertyChanged(object sender, PropertyChangedEventArgs e) => LinkObjectUpdated?.Invoke();
    }
}
