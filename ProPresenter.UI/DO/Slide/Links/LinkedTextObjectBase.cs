using ProPresenter.Controller;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The base of the live texts a text link shows.</summary>
    public abstract class LinkedTextObjectBase : LinkedObjectBase, ILinkedTextObject
    {
        public abstract LinkedTextType LinkedTextType { get; }

        /// <summary>The running controller, whose live state the links read.</summary>
        protected static CoreManager Manager => CoreManager.Current;

        public abstract string GetText();

        /// <summary>The slide of the cue, if it is one made of elements.</summary>
        protected static CustomSlide SlideOf(ArrangedCue cue) => cue?.Source.SlideAction.Slide as CustomSlide;

        /// <summary>A copy with its own settings, not yet on any undo stack.</summary>
        public virtual ILinkedTextObject Clone()
        {
            var copy = (LinkedTextObjectBase)MemberwiseClone();
            copy.UndoStack = null;
            copy.ClearPropertyChanged();
            return copy;
        }
    }
}
