using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The link of a shape's text to live text; its changes go on the shape's undo stack.</summary>
    public class TextLink : NotifyPropertyChangedBase
    {
        private readonly ReversibleObject _owner;
        private ILinkedTextObject _linkedObject;

        public TextLink(ReversibleObject owner)
        {
            _owner = owner;
        }

        /// <summary>The text the shape shows; null when the text is the shape's own.</summary>
        public ILinkedTextObject LinkedObject
        {
            get => _linkedObject;
            set
            {
                var old = _linkedObject;
                if (SetValue(nameof(LinkedObject), ref _linkedObject, value))
                {
                    OnPropertyChanged(nameof(IsEnabled));
                    _owner.UndoStack?.Record(() => LinkedObject = old, () => LinkedObject = value);
                }
            }
        }

        public bool IsEnabled => LinkedObject != null;
    }
}
