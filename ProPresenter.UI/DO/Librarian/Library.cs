/*
 * Mirrors one folder of presentation files as an observable list of DocumentCue items. Loading,
 * adding, copying in, renaming and removing items each write, move or delete the matching file,
 * and the library's Name is its folder name. Edits to a presentation, made through its undo stack,
 * are written at once by the handlers Watch attaches, while QueueWrite defers a write until
 * CommitAllInWriteQueue. Handlers check Contains so that removed items stop touching files.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using Pro.Editor;
using Pro.UI.Controls;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;
using Pro.DO.Storage;

namespace ProPresenter.DO.Librarian
{
    /// <summary>A library: a folder of presentation files under CommonPaths.Libraries, one item per file.</summary>
    public class Library : ObservableCollection<DocumentCue>, IDragDropCollection<ProPresenterCue>, IClipboardTarget<ProPresenterCue>
    {
        /// <summary>
        /// A set, so queuing the same item twice writes it once.
        /// </summary>
        private readonly HashSet<DocumentCue> _writeQueue = new HashSet<DocumentCue>();
        private string _name;

        public Library(string name)
        {
            _name = name;
            // A missing folder gives an empty library; files are read in sorted path order, and
            // one that fails to read is logged and skipped rather than stopping the load.
            var files = Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*" + PresentationFile.Extension) : new string[0];
            foreach (var file in files.OrderBy(f => f))
            {
                try
                {
                    AddFile(file);
                }
                catch (Exception ex)
                {
                    Log.Warning("Could not read presentation {0}: {1}", file, ex.Message);
                }
            }
        }

        public event Action<DocumentCue> PresentationNameChanged;

        /// <summary>The library's name, its folder's name; renaming moves the folder.</summary>
        public string Name
        {
            get => _name;
            set
            {
                // A blank name or the current name does nothing, so no folder is moved.
                if (string.IsNullOrWhiteSpace(value) || value == _name)
                {
                    return;
                }
                var oldFolder = Folder;
                _name = value;
                if (Directory.Exists(oldFolder))
                {
                    // The folder moves only if it exists, but every item's SourceFile is pointed
                    // at the new folder either way, so later writes go to the new path.
                    Directory.Move(oldFolder, Folder);
                }
                this.ForEach(d => d.DocumentAction.Presentation.SourceFile = new RelativePath(PathOf(d.Name)));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Name)));
            }
        }

        public RelativePath Location => new RelativePath(Folder);

        public string Folder => Path.Combine(CommonPaths.Libraries, _name);

        /// <summary>Writes the presentation into the library (under a free name when its name is taken) and adds its item.</summary>
        public DocumentCue Add(PresentationBase presentation)
        {
            // When the name is taken, DuplicateName gives a free one, and that name also becomes
            // the file name through PathOf.
            presentation.Name = presentation.Name.DuplicateName(this, d => d.Name);
            PresentationFile.Write(presentation, PathOf(presentation.Name));
            var item = new DocumentCue(presentation);
            Add(item);
            Watch(item);
            return item;
        }

        /// <summary>Adds the item of a presentation file already in the library's folder.</summary>
        public DocumentCue AddFile(string path)
        {
            // The file name without its extension becomes both the item's name and the
            // presentation's name, whatever name is stored inside the file.
            var item = new DocumentCue(PresentationFile.Read(path)) { Name = Path.GetFileNameWithoutExtension(path) };
            item.DocumentAction.Presentation.Name = item.Name;
            Add(item);
            Watch(item);
            return item;
        }

        /// <summary>Removes the items and deletes their files.</summary>
        public void Remove(IEnumerable<DocumentCue> items)
        {
            foreach (var item in items.ToList())
            {
                if (Remove(item))
                {
                    // Deletes the file only when the item was in the list, using its SourceFile
                    // path or, if there is none, the path made from its name.
                    File.Delete(item.DocumentAction.Presentation.SourceFile?.Path ?? PathOf(item.Name));
                }
            }
        }

        public bool DoesPresentationExist(string name) => File.Exists(PathOf(name));

        /// <summary>Marks a presentation as changed; its file is written by <see cref="CommitAllInWriteQueue"/>.</summary>
        public void QueueWrite(DocumentCue item) => _writeQueue.Add(item);

        public void CommitAllInWriteQueue()
        {
            // Items removed after being queued are skipped, and the queue is cleared either way.
            foreach (var item in _writeQueue.Where(Contains).ToList())
            {
                PresentationFile.Write(item.DocumentAction.Presentation, item.DocumentAction.Presentation.SourceFile?.Path ?? PathOf(item.Name));
            }
            _writeQueue.Clear();
        }

        /// <summary>Writes the presentation's file again after each change of it; renaming the item renames its file.</summary>
        private void Watch(DocumentCue item)
        {
            var presentation = item.DocumentAction.Presentation;
            // Each undo-stack change writes the file and raises CueUpdated, as long as the item is
            // still in this library.
            presentation.UndoStack.Changed += () =>
            {
                if (Contains(item))
                {
                    PresentationFile.Write(presentation, presentation.SourceFile.Path);
                    CueUpdated?.Invoke(item);
                }
            };
            item.PropertyChanged += (s, e) =>
            {
                // A new destination is copied onto the presentation and written only when it
                // differs, so repeated notifications don't write again.
                if (e.PropertyName == nameof(DocumentCue.DocumentAction) && Contains(item) && presentation.Destination != item.DocumentAction.Destination)
                {
                    presentation.Destination = item.DocumentAction.Destination;
                    PresentationFile.Write(presentation, presentation.SourceFile.Path);
                }
                // If assigning item.Name below raises this handler again, the path now matches the
                // name, so the rename runs only once.
                if (e.PropertyName == nameof(DocumentCue.Name) && Contains(item) && !string.IsNullOrWhiteSpace(item.Name) && PathOf(item.Name) != presentation.SourceFile.Path)
                {
                    // The item itself is left out of the name check so its own name doesn't count
                    // as taken.
                    var name = item.Name.DuplicateName(this.Where(d => d != item), d => d.Name);
                    File.Move(presentation.SourceFile.Path, PathOf(name));
                    presentation.SourceFile = new RelativePath(PathOf(name));
                    presentation.Name = name;
                    item.Name = name;
                    PresentationNameChanged?.Invoke(item);
                }
            };
        }

        public string PathOf(string name) => Path.Combine(Folder, name + PresentationFile.Extension);

        /// <summary>Copies the presentation's file into this library (replacing one of the same name when asked).</summary>
        internal DocumentCue CopyIn(DocumentCue item, bool overwrite)
        {
            // The name match ignores case, so "Song" replaces "song" when overwrite is set;
            // without overwrite, Add picks a free name.
            var existing = this.FirstOrDefault(d => string.Equals(d.Name, item.Name, StringComparison.OrdinalIgnoreCase));
            if (existing != null && overwrite)
            {
                Remove(new[] { existing });
            }
            // The copy is read from the source file, not from the presentation in memory, so
            // unsaved edits are not carried over.
            var copy = PresentationFile.Read(item.DocumentAction.Presentation.SourceFile.Path);
            copy.Name = item.Name;
            // A new ID keeps the copy distinct from the presentation it came from.
            copy.ID = Guid.NewGuid();
            return Add(copy);
        }

        /// <summary>
        /// Items that aren't DocumentCue are never in the list, so they give -1.
        /// </summary>
        int IDragDropCollection<ProPresenterCue>.IndexOf(ProPresenterCue item) => item is DocumentCue d ? IndexOf(d) : -1;

        /// <summary>Dragging out of a library copies: the items stay.</summary>
        void IDragDropCollection<ProPresenterCue>.DraggedFrom(IEnumerable<ProPresenterCue> items)
        {
        }

        /// <summary>
        /// Only items from elsewhere are copied in; items already here are left as they are.
        /// </summary>
        void IDragDropCollection<ProPresenterCue>.DroppedInto(IEnumerable<ProPresenterCue> items, int index)
        {
            items.OfType<DocumentCue>().Where(d => !Contains(d)).ToList().ForEach(d => CopyIn(d, false));
        }

        void IDragDropCollection<ProPresenterCue>.MoveTo(IEnumerable<ProPresenterCue> items, int index)
        {
            foreach (var item in items.OfType<DocumentCue>().Where(Contains).ToList())
            {
                // The target index grows by one per item and is clamped to the list's bounds. With
                // 5 items and a drop at 3, the first item moves to 3 and the second to 4; a drop
                // at 7 clamps to 4.
                Move(IndexOf(item), Math.Max(0, Math.Min(index++, Count - 1)));
            }
        }

        /// <summary>Pastes copies of the copied presentations as new files.</summary>
        public IEnumerable<ProPresenterCue> Paste(IEnumerable<ProPresenterCue> data, int index)
        {
            // Items without a source file are skipped because CopyIn reads that file; ToList makes
            // the copies now instead of on enumeration.
            return data.OfType<DocumentCue>().Where(d => d.DocumentAction.Presentation.SourceFile != null).Select(d => CopyIn(d, false)).ToList();
        }
    
        /// <summary>A presentation of the library changed (and was written).</summary>
        public event Action<Pro.DO.Triggering.Cue> CueUpdated;
    }
}
