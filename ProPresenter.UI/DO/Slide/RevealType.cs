namespace ProPresenter.DO.Slide
{
    /// <summary>How a text element's text comes in, piece by piece, with each build.</summary>
    public enum RevealType
    {
        None,
        Bullet,
        Underline,
        Template
    }
}
