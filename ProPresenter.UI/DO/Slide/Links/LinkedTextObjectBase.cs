namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The base of the live texts a text link shows.</summary>
    public abstract class LinkedTextObjectBase : LinkedObjectBase, ILinkedTextObject
    {
        public abstract LinkedTextType LinkedTextType { get; }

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
