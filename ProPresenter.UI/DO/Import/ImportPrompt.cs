using System;
using System.Threading;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;

namespace ProPresenter.DO.Import
{
    /// <summary>What imports ask of the library panel: which library, which playlist, and what to do once done.</summary>
    public static class ImportPrompt
    {
        private static Func<Library> _selectLibrary;
        private static Action<DocumentCue> _addToSelectedPlaylist;
        private static Action<DocumentCue, IPlaylist<ProPresenterCue>> _addToPlaylist;
        private static Action<ImportProcess> _importCompleted;
        private static Action<ImportProcess> _importStarted;

        public static void SetSelectLibrary(Func<Library> selectLibrary) => _selectLibrary = selectLibrary;

        public static void SetAddToSelectedPlaylist(Action<DocumentCue> add) => _addToSelectedPlaylist = add;

        public static void SetAddToPlaylist(Action<DocumentCue, IPlaylist<ProPresenterCue>> add) => _addToPlaylist = add;

        public static void SetImportCompleted(Action<ImportProcess> completed) => _importCompleted = completed;

        /// <summary>Sets who shows an import's progress while it runs (the main layout's import progress window).</summary>
        public static void SetImportStarted(Action<ImportProcess> started) => _importStarted = started;

        /// <summary>Runs the import, its progress shown while it runs when the process asks for that.</summary>
        internal static void Run(ImportProcess process, Action import) => RunWithProgress(import, process.ShowProgressDialog && _importStarted != null ? () => _importStarted(process) : null);

        /// <summary>
        /// Runs the work. With a progress view to show and a UI loop to run on, the work is queued on that loop and
        /// the view shown (a modal view runs the loop until the work is done and closes it); else it runs at once.
        /// </summary>
        internal static void RunWithProgress(Action work, Action showProgress)
        {
            var context = SynchronizationContext.Current;
            if (showProgress == null || context == null)
            {
                work();
                return;
            }
            context.Post(_ => work(), null);
            showProgress();
        }

        /// <summary>The library the user picks for an import; the first one when nothing asks.</summary>
        public static Library SelectLibrary() => _selectLibrary != null ? _selectLibrary() : DataVault.LibraryCollection.Count > 0 ? DataVault.LibraryCollection[0] : null;

        public static void AddToSelectedPlaylist(DocumentCue cue) => _addToSelectedPlaylist?.Invoke(cue);

        public static void AddToPlaylist(DocumentCue cue, IPlaylist<ProPresenterCue> playlist) => _addToPlaylist?.Invoke(cue, playlist);

        public static void ImportCompleted(ImportProcess process) => _importCompleted?.Invoke(process);

        private static ImportOptionsHandler _handleOptions;

        /// <summary>Sets who asks how text documents are imported (the import options window).</summary>
        public static void SetHandleOptions(ImportOptionsHandler handleOptions) => _handleOptions = handleOptions;

        /// <summary>Asks how the documents are imported; with nobody to ask, all are imported as they are.</summary>
        public static void HandleOptions(ImportProcess process, DocumentOptions[] options, Action<DocumentOptions> singleImport, out bool importRemaining, out bool abort)
        {
            importRemaining = true;
            abort = false;
            _handleOptions?.Invoke(process, options, singleImport, out importRemaining, out abort);
        }

        /// <summary>Asks what to do with an imported item whose name is taken in its folder.</summary>
        public static void ResolveConflict(RequestHandlerType handlerType, string name, out bool applyToAll, out bool skip, out bool overwrite, out bool abort)
        {
            ImportHelper.ResolveConflict(name, handlerType.ToString(), out applyToAll, out skip, out overwrite, out abort, FileExistsResult.ReplaceOrSkip);
        }
    }
}
