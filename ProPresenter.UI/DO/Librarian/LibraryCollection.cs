using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;
using Pro.Common.FileSystem;
using ProPresenter.DO.Cues;
using Pro.DO.Storage;

namespace ProPresenter.DO.Librarian
{
    /// <summary>The libraries: one per folder under CommonPaths.Libraries; there is always at least one.</summary>
    public partial class LibraryCollection : ObservableCollection<Library>
    {
        public const string DefaultLibraryName = "Default";

        public LibraryCollection()
        {
            Load();
            CommonPaths.BaseFolderChanged += f =>
            {
                Load();
                LocationChanged?.Invoke(f);
            };
        }

        public event Action<DocumentCue> PresentationNameChanged;

        /// <summary>Raised with the new folder when the libraries were read again from another base folder.</summary>
        public event Action<string> LocationChanged;

        public event Action<Library> LibraryNameChanged;

        public UndoStack UndoStack { get; } = new UndoStack();

        /// <summary>Makes a new library (a folder) under a free name.</summary>
        public Library Add(string name)
        {
            var library = new Library(name.DuplicateName(this, l => l.Name));
            Directory.CreateDirectory(library.Folder);
            Add(library);
            return library;
        }

        /// <summary>The library item of the file, and the library it is in.</summary>
        public DocumentCue FindDocument(RelativePath sourceFile, out Library library)
        {
            foreach (var candidate in this)
            {
                var found = candidate.FirstOrDefault(d => Equals(d.DocumentAction.Presentation.SourceFile, sourceFile));
                if (found != null)
                {
                    library = candidate;
                    return found;
                }
            }
            library = null;
            return null;
        }

        /// <summary>Copies the presentations' files into the target library; when moving, removes them from the source.</summary>
        public void MoveTo(Library source, Library target, IEnumerable<DocumentCue> items, ref bool overwrite, ref bool isCopying)
        {
            // One by one: each answer to a name clash (overwrite) holds for the item it was given for.
            var moved = new List<DocumentCue>();
            foreach (var item in items)
            {
                target.CopyIn(item, overwrite);
                moved.Add(item);
            }
            if (!isCopying && source != null && source != target)
            {
                source.Remove(moved);
            }
        }

        /// <summary>Writes the presentations changed and not yet written.</summary>
        public void CommitAllInWriteQueue()
        {
            this.ForEach(l => l.CommitAllInWriteQueue());
        }

        protected override void InsertItem(int index, Library item)
        {
            base.InsertItem(index, item);
            item.PresentationNameChanged += OnPresentationNameChanged;
            ((INotifyPropertyChanged)item).PropertyChanged += OnLibraryPropertyChanged;
            item.CollectionChanged += OnLibraryItemsChanged;
        }

        /// <summary>Removing a library deletes its folder and presentations; the last one stays.</summary>
        protected override void RemoveItem(int index)
        {
            if (Count == 1)
            {
                return;
            }
            var library = this[index];
            library.PresentationNameChanged -= OnPresentationNameChanged;
            ((INotifyPropertyChanged)library).PropertyChanged -= OnLibraryPropertyChanged;
            library.CollectionChanged -= OnLibraryItemsChanged;
            base.RemoveItem(index);
            if (Directory.Exists((string)library.Location))
            {
                Directory.Delete((string)library.Location, true);
            }
        }

        private void Load()
        {
            ClearItems();
            var folders = Directory.Exists(CommonPaths.Libraries) ? Directory.GetDirectories(CommonPaths.Libraries) : new string[0];
            foreach (var folder in folders.OrderBy(f => f))
            {
                Add(new Library(Path.GetFileName(folder)));
            }
            if (Count == 0)
            {
                // Its folder is made with its first presentation.
                Add(new Library(DefaultLibraryName));
            }
            IndexDocuments();
        }

        private void OnPresentationNameChanged(DocumentCue item) => PresentationNameChanged?.Invoke(item);

        private void OnLibraryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Library.Name))
            {
                LibraryNameChanged?.Invoke((Library)sender);
            }
        }

        /// <summary>Adds the libraries whose folders came since they were read (a sync down brings them).</summary>
        public void ResolveDirectories()
        {
            foreach (var folder in Directory.GetDirectories(CommonPaths.Libraries).OrderBy(f => f))
            {
                if (!this.Any(l => l.Name == Path.GetFileName(folder)))
                {
                    Add(new Library(Path.GetFileName(folder)));
                }
            }
        }

        /// <summary>Raised when the presentations of a library change.</summary>
        public event Action<Library, System.Collections.Specialized.NotifyCollectionChangedEventArgs> LibraryCollectionChanged;

        private void OnLibraryItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            LibraryCollectionChanged?.Invoke((Library)sender, e);
        }
    }
}
