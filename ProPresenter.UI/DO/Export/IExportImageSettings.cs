namespace ProPresenter.DO.Export
{
    /// <summary>How slide images are exported: file type, folder, base name, and whether media shows on them.</summary>
    public interface IExportImageSettings
    {
        ImageExportExtension ImageExportExtension { get; }

        string Directory { get; }

        string ExportName { get; }

        bool IncludeMedia { get; }
    }
}
