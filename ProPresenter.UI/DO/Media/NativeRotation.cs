namespace ProPresenter.DO.Media
{
    /// <summary>How far media is turned when drawn.</summary>
    public enum NativeRotation
    {
        NoRotation,
        Rotate90,
        Rotate180,
        Rotate270
    }
}
