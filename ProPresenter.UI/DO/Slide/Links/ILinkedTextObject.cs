namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Live text a shape's text link shows.</summary>
    public interface ILinkedTextObject
    {
        LinkedTextType LinkedTextType { get; }
    }
}
