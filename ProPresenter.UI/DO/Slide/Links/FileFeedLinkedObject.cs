using System.IO;
using Pro.DO.Storage;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The contents of a text file.</summary>
    public class FileFeedLinkedObject : LinkedTextObjectBase
    {
        private RelativePath _sourceFile = new RelativePath();

        public override LinkedTextType LinkedTextType => LinkedTextType.FileFeedText;

        public RelativePath SourceFile
        {
            get => _sourceFile;
            set => Change(ref _sourceFile, value, v => SourceFile = v);
        }

        /// <summary>The file's text as it is now; empty when the file is gone.</summary>
        public string GetFileText() => SourceFile?.IsValid == true ? File.ReadAllText(SourceFile) : string.Empty;

        public override string GetText() => GetFileText();
    }
}
