namespace ProPresenter.DO.Media
{
    /// <summary>An image or a video.</summary>
    public class VisualMedia : MediaBase
    {
    }
}
