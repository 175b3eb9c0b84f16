using System;
using System.Text.Json.Serialization;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;
using Pro.Common.Utility;
using Pro.DO.Transitions;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Slide
{
    /// <summary>A slide: its size, background and own transition.</summary>
    [JsonDerivedType(typeof(CustomSlide), "custom")]
    [JsonDerivedType(typeof(TemplateSlide), "template")]
    public abstract class SlideBase : ReversibleObject
    {
        private Vector2<double> _size = new Vector2<double>(1920.0, 1080.0);
        private bool _useBackgroundColor;
        private ColorValue _backgroundColor = new ColorValue(255, 0, 0, 0);
        private TransitionParameters _selectedTransition;

        public Guid ID { get; set; } = Guid.NewGuid();

        public Vector2<double> Size
        {
            get => _size;
            set => Change(ref _size, value, v => Size = v);
        }

        public bool UseBackgroundColor
        {
            get => _useBackgroundColor;
            set => Change(ref _useBackgroundColor, value, v => UseBackgroundColor = v);
        }

        public ColorValue BackgroundColor
        {
            get => _backgroundColor;
            set => Change(ref _backgroundColor, value, v => BackgroundColor = v);
        }

        /// <summary>The slide's own transition; null when it takes the one of its document.</summary>
        public TransitionParameters SelectedTransition
        {
            get => _selectedTransition;
            set => Change(ref _selectedTransition, value, v => SelectedTransition = v);
        }

        public virtual void ChangeSize(Vector2<double> size)
        {
            Size = size;
        }

        /// <summary>
        /// Ends a colour picker's change of the background, which started at oldColor: the picker's
        /// steps, each recorded on its own, are taken back and made again as one undo commit.
        /// </summary>
        public void CompleteColorChange(ColorValue oldColor)
        {
            var newColor = BackgroundColor;
            if (UndoStack == null || newColor == oldColor)
            {
                return;
            }
            while (BackgroundColor != oldColor && UndoStack.CanUndo)
            {
                var before = BackgroundColor;
                UndoStack.Undo();
                if (BackgroundColor == before)
                {
                    UndoStack.Redo();
                    break;
                }
            }
            UndoStack.BeginCommit(UndoActionTypes.PropertiesChanged.ToAction());
            BackgroundColor = newColor;
            UndoStack.EndCommit();
        }

        /// <summary>Raised when the slide's look changed (any of its properties).</summary>
        public event Action VisualInvalidated;

        protected SlideBase()
        {
            PropertyChanged += (s, e) => VisualInvalidated?.Invoke();
        }
    }
}
