using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Live text a shape's text link shows.</summary>
    public interface ILinkedTextObject
    {
        LinkedTextType LinkedTextType { get; }

        /// <summary>The undo stack of the element that holds the link.</summary>
        UndoStack UndoStack { get; }

        ILinkedTextObject Clone();

        /// <summary>The text the link shows now, read from the live state.</summary>
        string GetText();
    }
}
