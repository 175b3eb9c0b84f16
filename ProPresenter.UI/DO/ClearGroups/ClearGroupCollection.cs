using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Components.Reversibility;
using Pro.Common.Logging;
using Pro.Localization;

namespace ProPresenter.DO.ClearGroups
{
    /// <summary>
    /// The clear groups, in order, with unique names; saved to their file on every change. Adds, removes and edits go on the undo stack.
    /// </summary>
    public class ClearGroupCollection : ObservableCollection<ClearGroup>
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { WriteIndented = true };
        private bool _isLoading;
        /// <summary>
        /// Set when the file couldn't be read; Save then writes nothing, so the file isn't
        /// overwritten by an empty list.
        /// </summary>
        private bool _unreadable;

        /// <param name="filePath">The file the groups are saved to; none when null.</param>
        public ClearGroupCollection(string filePath = null)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }

        public UndoStack UndoStack { get; } = new UndoStack();

        /// <summary>Reads the groups from their file; none where there is no file or it can't be read.</summary>
        public static ClearGroupCollection Load(string filePath)
        {
            var collection = new ClearGroupCollection();
            collection.LoadFrom(filePath);
            return collection;
        }

        /// <summary>Takes the groups of the file instead of the ones there are, and saves to it from now on.</summary>
        public void LoadFrom(string filePath)
        {
            FilePath = filePath;
            // Set before Clear, so the clear neither saves an empty list over the file nor records
            // an undo step.
            _isLoading = true;
            _unreadable = false;
            Clear();
            try
            {
                if (File.Exists(FilePath))
                {
                    var groups = JsonSerializer.Deserialize<List<ClearGroupData>>(File.ReadAllText(FilePath), Options);
                    // A file holding JSON null gives no groups.
                    groups?.ForEach(g => Add(new ClearGroup(g)));
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", FilePath, ex.Message);
                _unreadable = true;
            }
            _isLoading = false;
        }

        /// <summary>Writes the groups to their file.</summary>
        public void Save()
        {
            // With no file, during a load, or after a failed read, nothing is written.
            if (FilePath == null || _isLoading || _unreadable)
            {
                return;
            }
            // Creates the folder on the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this.Select(g => g.Data).ToList(), Options));
        }

        /// <summary>Adds a group with a new name at the end.</summary>
        public ClearGroup AddClearGroup()
        {
            // The default name is made unique on insert, e.g. a second one becomes "<name> 2".
            var group = new ClearGroup(LocalizedStrings.Get("CLEAR_GROUPS_DEFAULT_NAME"));
            Add(group);
            return group;
        }

        /// <summary>Removes the groups, in one step of the undo stack.</summary>
        public void RemoveClearGroups(ClearGroup[] groups)
        {
            // One commit around the loop, so a single undo restores all the removed groups.
            UndoStack.BeginCommit(new UndoAction(LocalizedStrings.Get("UNDO_DELETE_CLEAR_GROUPS")));
            foreach (var group in groups)
            {
                Remove(group);
            }
            UndoStack.EndCommit();
        }

        /// <summary>Inserts the groups, in order, from the index on.</summary>
        public void InsertClearGroups(ClearGroup[] groups, int index)
        {
            // An index out of range is clamped: below zero inserts first, past the end appends.
            // With Count 3, index 7 inserts at 3.
            index = Math.Max(0, Math.Min(index, Count));
            UndoStack.BeginCommit(new UndoAction(null, true));
            foreach (var group in groups)
            {
                // index++ keeps the groups in the order they were given.
                Insert(index++, group);
            }
            UndoStack.EndCommit();
        }

        /// <summary>Every group comes in with a name no other group has.</summary>
        protected override void InsertItem(int index, ClearGroup item)
        {
            // Renamed before it goes in, so the group doesn't clash with its own name.
            item.Name = UniqueName(item.Name);
            base.InsertItem(index, item);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Removed groups are unhooked; new ones save on their edits and share this undo stack.
            e.OldItems?.OfType<ClearGroup>().ToList().ForEach(g => g.PropertyChanged -= Group_PropertyChanged);
            e.NewItems?.OfType<ClearGroup>().ToList().ForEach(g =>
            {
                g.PropertyChanged += Group_PropertyChanged;
                g.UndoStack = UndoStack;
            });
            if (!_isLoading)
            {
                // Adds made while loading aren't recorded, so undo can't take back the loaded
                // groups.
                UndoStack.RecordListChange<ClearGroup>(e, Insert, g => Remove(g));
            }
            base.OnCollectionChanged(e);
            // Every list change rewrites the whole file, so a batch insert or remove saves once
            // per group.
            Save();
        }

        protected override void ClearItems()
        {
            // Clear raises a Reset event with no old items, so the groups are unhooked here first.
            this.ToList().ForEach(g => g.PropertyChanged -= Group_PropertyChanged);
            base.ClearItems();
        }

        private void Group_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Save();
        }

        private string UniqueName(string name)
        {
            // Blank names become the default name. A taken name gets a number from 2 on: "Group",
            // then "Group 2", "Group 3".
            name = string.IsNullOrWhiteSpace(name) ? LocalizedStrings.Get("CLEAR_GROUPS_DEFAULT_NAME") : name;
            var unique = name;
            // Exact, case-sensitive comparison: "group" and "Group" can both exist.
            for (var i = 2; this.Any(g => g.Name == unique); i++)
            {
                unique = $"{name} {i}";
            }
            return unique;
        }
    }
}
