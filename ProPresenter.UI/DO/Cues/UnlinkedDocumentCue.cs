using System;
using System.Linq;
using Pro.Common.FileSystem;
using Pro.DO.Storage;

namespace ProPresenter.DO.Cues
{
    /// <summary>A playlist item whose presentation file is not in a library (yet); it resolves once it is.</summary>
    public class UnlinkedDocumentCue : ProPresenterCue
    {
        public UnlinkedDocumentCue(RelativePath documentPath)
        {
            DocumentPath = documentPath;
            Name = System.IO.Path.GetFileNameWithoutExtension(documentPath.Path);
        }

        public event Action<UnlinkedDocumentCue, DocumentCue> Resolved;

        public RelativePath DocumentPath { get; }

        public override CueType Type => CueType.Document;

        /// <summary>A playlist copy of the library's item for the file; null while no library holds it.</summary>
        public DocumentCue Resolve()
        {
            var found = DataVault.LibraryCollection.SelectMany(l => l).FirstOrDefault(d => Equals(d.DocumentAction.Presentation.SourceFile, DocumentPath));
            if (found == null)
            {
                return null;
            }
            var resolved = (DocumentCue)found.Clone();
            Resolved?.Invoke(this, resolved);
            return resolved;
        }
    }
}
