using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Components.Reversibility;
using Pro.DO.Triggering;
using Pro.Common.Logging;
using Pro.Editor.Macros;
using Pro.Editor;
using Pro.Localization;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Macros
{
    /// <summary>
    /// The macros, in order, each with its own ID; saved to their file on every change. At most one triggers on startup.
    /// </summary>
    public class MacroCollection : ObservableCollection<ProPresenterMacro>, IActionRepoContainer, IClipboardTarget<Macro>
    {
        /// <summary>
        /// Set only while Load fills the collection, so those adds neither save nor go on the undo
        /// stack.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Set after a failed read; Save then never writes, so the unreadable file is not
        /// overwritten with the macros read so far.
        /// </summary>
        private bool _unreadable;

        /// <param name="filePath">The file the macros are saved to; none when null.</param>
        public MacroCollection(string filePath = null)
        {
            FilePath = filePath;
            // Every step committed to, undone on or redone on the undo stack saves the file.
            UndoStack.Changed += Save;
        }

        public string FilePath { get; }

        public UndoStack UndoStack { get; } = new UndoStack();

        /// <summary>Reads the macros from their file; none where there is no file or it can't be read.</summary>
        public static MacroCollection Load(string filePath)
        {
            // Set before any Add, so the macros read in neither save nor go on the undo stack.
            var collection = new MacroCollection(filePath) { _isLoading = true };
            try
            {
                if (File.Exists(filePath))
                {
                    // A file holding JSON null deserializes to null and leaves the collection
                    // empty.
                    JsonSerializer.Deserialize<List<ProPresenterMacro>>(File.ReadAllText(filePath))?.ForEach(collection.Add);
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", filePath, ex.Message);
                collection._unreadable = true;
            }
            collection._isLoading = false;
            return collection;
        }

        public void Save()
        {
            // No path, a load still running, or a failed read: nothing is written.
            if (FilePath == null || _isLoading || _unreadable)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this.ToList(), new JsonSerializerOptions { WriteIndented = true }));
        }

        public int IndexOf(Macro macro) => macro is ProPresenterMacro m ? base.IndexOf(m) : -1;

        /// <summary>Adds a new macro with a name not yet taken.</summary>
        public ProPresenterMacro AddMacro()
        {
            var baseName = LocalizedStrings.Get("MACROS_NEW_MACRO_NAME");
            var name = baseName;
            // Counts up from 2 until a name is free, e.g. the base name, then the base name with "
            // 2", then with " 3".
            for (var i = 2; this.Any(m => m.Name == name); i++)
            {
                name = baseName + " " + i;
            }
            var macro = new ProPresenterMacro { Name = name };
            Add(macro);
            return macro;
        }

        public void InsertMacro(ProPresenterMacro macro, int index)
        {
            // Out-of-range indexes are clamped: -5 inserts first, Count + 3 appends.
            Insert(Math.Max(0, Math.Min(index, Count)), macro);
        }

        /// <summary>Removes the macros, in one step of the undo stack.</summary>
        public void RemoveMacros(IEnumerable<ProPresenterMacro> macros)
        {
            UndoStack.BeginCommit(new UndoAction(LocalizedStrings.Get("UNDO_DELETE_MACROS")));
            // Copied first, so the caller may pass this collection itself or a query over it
            // without enumerating it while it changes.
            foreach (var macro in macros.ToArray())
            {
                Remove(macro);
            }
            UndoStack.EndCommit();
        }

        /// <summary>Sets whether the macro triggers on startup; setting it takes it off every other macro.</summary>
        public void SetTriggerOnStartup(ProPresenterMacro macro, bool value)
        {
            if (value)
            {
                // Turning it on clears every other macro first; turning it off leaves the others
                // as they are.
                this.Where(m => m != macro).ToList().ForEach(m => m.TriggerOnStartup = false);
            }
            macro.TriggerOnStartup = value;
        }

        /// <summary>Inserts the macros before or after the target (at the end without one).</summary>
        public void Insert(IEnumerable<IActionRepository> repos, IActionRepository target, bool before)
        {
            // A target that is missing or not one of these macros appends at the end.
            var index = target is ProPresenterMacro t && Contains(t) ? IndexOf(t) + (before ? 0 : 1) : Count;
            foreach (var macro in repos.OfType<ProPresenterMacro>())
            {
                // Index counts up so the macros keep their given order.
                InsertMacro(macro, index++);
            }
        }

        /// <summary>Inserts copies of the macros at the index; returns the copies.</summary>
        public IEnumerable<Macro> Paste(IEnumerable<Macro> data, int index)
        {
            // Clones that are not ProPresenterMacro are dropped.
            var copies = data.Select(m => m.Clone()).OfType<ProPresenterMacro>().ToArray();
            // A negative index appends at the end.
            index = index < 0 ? Count : index;
            foreach (var copy in copies)
            {
                InsertMacro(copy, index++);
            }
            return copies;
        }

        protected override void InsertItem(int index, ProPresenterMacro item)
        {
            // A clash gets a new Guid on the item passed in, so copies and pastes keep IDs unique.
            if (this.Any(m => m.ID == item.ID))
            {
                item.ID = Guid.NewGuid();
            }
            base.InsertItem(index, item);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Old items are unwatched before new ones are watched, so a macro moved within the
            // collection stays watched.
            e.OldItems?.OfType<ProPresenterMacro>().ToList().ForEach(m => Watch(m, false));
            e.NewItems?.OfType<ProPresenterMacro>().ToList().ForEach(m => Watch(m, true));
            // Undo is recorded before listeners hear of the change and before the save.
            RecordUndo(e);
            base.OnCollectionChanged(e);
            Save();
        }

        /// <summary>Records an added or removed macro on the undo stack (the undo stack skips what its own undo does).</summary>
        private void RecordUndo(NotifyCollectionChangedEventArgs e)
        {
            if (_isLoading)
            {
                return;
            }
            UndoStack.RecordListChange<ProPresenterMacro>(e, Insert, m => Remove(m));
        }

        private void Watch(ProPresenterMacro macro, bool watch)
        {
            // Removing first means a macro is never subscribed twice.
            macro.PropertyChanged -= OnMacroChanged;
            macro.Actions.CollectionChanged -= OnActionsChanged;
            if (watch)
            {
                macro.PropertyChanged += OnMacroChanged;
                macro.Actions.CollectionChanged += OnActionsChanged;
                // Actions the macro already holds share this undo stack.
                macro.Actions.ToList().ForEach(a => a.UndoStack = UndoStack);
            }
        }

        private void OnMacroChanged(object sender, PropertyChangedEventArgs e) => Save();

        /// <summary>Saves the macro's actions; the data edits of the added ones go on the undo stack, and are saved with it.</summary>
        private void OnActionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            e.NewItems?.OfType<ActionBase>().ToList().ForEach(a => a.UndoStack = UndoStack);
            Save();
        }
    }
}
