using System;

namespace ProPresenter.DO.Import
{
    /// <summary>
    /// Asks how the text documents of an import become presentations; it may import some one by one
    /// (singleImport), then says whether to import the rest as set, or to abort.
    /// </summary>
    public delegate void ImportOptionsHandler(ImportProcess process, DocumentOptions[] options, Action<DocumentOptions> singleImport, out bool importRemaining, out bool abort);
}
