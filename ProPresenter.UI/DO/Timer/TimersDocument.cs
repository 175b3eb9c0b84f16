/*
 * Loads the timers from a JSON file at construction and saves the whole list back, indented, after
 * each change of the list, of a timer's source or of a source's properties. The collection's
 * change handler rewires listeners, records the change for undo and saves; the sources also share
 * the document's undo stack. If reading fails, the document keeps an empty list and never saves,
 * so the unread file is not overwritten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Components.Reversibility;
using Pro.Common.Logging;

namespace ProPresenter.DO.Timer
{
    /// <summary>
    /// The timers document (<see cref="DataVault.TimerDocument"/>), kept in a JSON file, saved at each change of its timers' list or settings;
    /// the timers added and removed and their settings' edits go on its undo stack.
    /// Not named TimerDocument: files that import both DataVault statically and this namespace name the property.
    /// </summary>
    public class TimersDocument
    {
        private readonly bool _readFailed;

        public TimersDocument(string path)
        {
            FilePath = path;
            var timers = new List<TimerData>();
            try
            {
                if (File.Exists(path))
                {
                    // A file holding JSON null gives an empty list.
                    timers = JsonSerializer.Deserialize<List<TimerData>>(File.ReadAllText(path)) ?? timers;
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", path, ex.Message);
                _readFailed = true;
            }
            Timers = new TimerCollection(timers);
            Timers.CollectionChanged += (s, e) =>
            {
                Watch(e.OldItems, false);
                Watch(e.NewItems, true);
                UndoStack.RecordListChange<TimerData>(e, Timers.Insert, t => Timers.Remove(t));
                Save();
            };
            // The loaded timers are watched only after the handler is attached, so loading records
            // no undo and saves nothing.
            Watch(timers, true);
        }

        public string FilePath { get; }

        public TimerCollection Timers { get; }

        public UndoStack UndoStack { get; } = new UndoStack();

        public void Save()
        {
            if (_readFailed)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Serializes the collection as a list of timers; Active is skipped by JsonIgnore, so
            // only IDs and sources are kept.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Timers, new JsonSerializerOptions { WriteIndented = true }));
        }

        private void Watch(IList timers, bool watch)
        {
            foreach (TimerData timer in timers ?? new TimerData[0])
            {
                // Unhooking first keeps a timer watched twice from getting two handlers, and it
                // does nothing for a timer not yet hooked.
                timer.SourceChanged -= OnSourceChanged;
                timer.Source.PropertyChanged -= OnSourcePropertyChanged;
                if (watch)
                {
                    timer.SourceChanged += OnSourceChanged;
                    timer.Source.PropertyChanged += OnSourcePropertyChanged;
                    timer.Source.UndoStack = UndoStack;
                }
            }
        }

        private void OnSourceChanged(TimerBase oldValue, TimerBase newValue)
        {
            oldValue.PropertyChanged -= OnSourcePropertyChanged;
            newValue.PropertyChanged += OnSourcePropertyChanged;
            newValue.UndoStack = UndoStack;
            // Undo sets this timer's old source back, and redo sets the new one again.
            var timer = Timers.First(t => t.Source == newValue);
            UndoStack.Record(() => timer.Source = (TimerSource)oldValue, () => timer.Source = (TimerSource)newValue);
            Save();
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e) => Save();
    }
}
