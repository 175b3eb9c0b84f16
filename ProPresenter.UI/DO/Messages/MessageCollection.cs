/*
 * Keeps the message list in sync with a JSON file: every insert, removal or property change of a
 * message saves the whole list. The insert and remove overrides hook each message's change event,
 * record an undo step and save, except during Load. A failed read leaves saving blocked, so the
 * unreadable file is not overwritten.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Components.Reversibility;
using Pro.Common.Logging;

namespace ProPresenter.DO.Messages
{
    /// <summary>
    /// The messages document: every message, kept in a JSON file and saved on each change.
    /// </summary>
    public class MessageCollection : ObservableCollection<Message>
    {
        /// <summary>
        /// Set during Load so re-adding items neither records undo steps nor saves.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Set when the read threw; Save then returns at once until a later Load succeeds.
        /// </summary>
        private bool _loadFailed;

        public MessageCollection(string path)
        {
            Load(path);
        }

        /// <summary>Raised with the new file when the document is read from another place.</summary>
        public event Action<string> LocationChanged;

        public string FilePath { get; private set; }

        public UndoStack UndoStack { get; } = new UndoStack();

        /// <summary>Reads the messages from the file (none when it does not exist) and keeps saving there.</summary>
        public void Load(string path)
        {
            _isLoading = true;
            _loadFailed = false;
            try
            {
                Clear();
                FilePath = path;
                if (File.Exists(path))
                {
                    // A file holding JSON null yields an empty list instead of a null reference.
                    foreach (var message in JsonSerializer.Deserialize<List<Message>>(File.ReadAllText(path)) ?? new List<Message>())
                    {
                        Add(message);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", path, ex.Message);
                _loadFailed = true;
            }
            finally
            {
                _isLoading = false;
            }
            // Raised even when the read failed, since FilePath has already moved to the new path.
            LocationChanged?.Invoke(path);
        }

        public Message AddNewMessage(string name, bool insertFirst)
        {
            var message = new Message { Name = name };
            if (insertFirst)
            {
                Insert(0, message);
            }
            else
            {
                Add(message);
            }
            return message;
        }

        public void RemoveMessage(Message message)
        {
            Remove(message);
        }

        public void Save()
        {
            if (_loadFailed)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this.ToList(), new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Copies of messages already here (a paste) get an ID of their own.</summary>
        protected override void InsertItem(int index, Message item)
        {
            // Checked against items already present, so a pasted copy sharing an ID gets a new one
            // before it joins.
            if (this.Any(m => m.ID == item.ID))
            {
                item.ID = Guid.NewGuid();
            }
            base.InsertItem(index, item);
            item.UndoStack = UndoStack;
            item.PropertyChanged += OnMessageChanged;
            if (!_isLoading)
            {
                // Undo removes the item; redo reinserts it at the old index clamped to Count, e.g.
                // index 5 in a 3-item list becomes 3.
                UndoStack.Record(() => Remove(item), () => Insert(Math.Min(index, Count), item));
                Save();
            }
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            // Unhooked before removal so a removed message's later edits no longer trigger saves.
            item.PropertyChanged -= OnMessageChanged;
            base.RemoveItem(index);
            if (!_isLoading)
            {
                UndoStack.Record(() => Insert(Math.Min(index, Count), item), () => Remove(item));
                Save();
            }
        }

        protected override void ClearItems()
        {
            // Clear bypasses RemoveItem, so the change handlers are detached here; no undo step or
            // save is recorded.
            this.ToList().ForEach(m => m.PropertyChanged -= OnMessageChanged);
            base.ClearItems();
        }

        private void OnMessageChanged(object sender, PropertyChangedEventArgs e)
        {
            Save();
        }
    }
}
