namespace ProPresenter.DO.Export
{
    /// <summary>The file type of exported slide images.</summary>
    public enum ImageExportExtension
    {
        JPEG,
        PNG,
        TIFF
    }
}
