namespace Pro.Common.FileSystem
{
    /// <summary>Filters of the open and save file dialogs.</summary>
    public static class FileFilters
    {
        public const string ImageOnlyFilter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff|All Files|*.*";
    }
}
