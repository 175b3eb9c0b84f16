using Pro.Common.FileSystem;

namespace ProPresenter.DO.Media
{
    /// <summary>Takes the files that can fill an element: images and videos.</summary>
    public class FillMediaValidator : IMediaValidator
    {
        public bool IsValid(string path)
        {
            return FileFilters.HasExtension(path, FileFilters.VisualExtensions);
        }
    }
}
