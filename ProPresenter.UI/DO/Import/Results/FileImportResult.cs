using System.IO;
using Pro.Common.FileSystem;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Librarian;

namespace ProPresenter.DO.Import.Results
{
    /// <summary>Where an imported file ended up: a presentation in its library, other files in their target folder.</summary>
    public class FileImportResult
    {
        public FileImportResult(Library library)
        {
            Library = library;
        }

        public Library Library { get; }

        public string GetTargetFilename(FileImportRequest request)
        {
            if (Library != null && request.FileExtension.IsProPresentationFile())
            {
                return Library.PathOf(request.FinalName);
            }
            return Path.Combine(request.TargetFolder ?? Path.GetDirectoryName(request.Path), request.FinalName + request.FileExtension);
        }
    }
}
