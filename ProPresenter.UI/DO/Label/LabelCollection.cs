/*
 * Keeps a list of labels in step with a JSON file named after the collection. The constructor
 * reads the file, if there is one, and builds each label through the given factory. After loading,
 * every add, remove or move, and every property change of a label in the list, writes the whole
 * list back as text and color pairs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.DO.Label;

namespace ProPresenter.DO.Label
{
    /// <summary>Labels kept in &lt;CommonPaths.Base&gt;/Labels/&lt;name&gt;.json, written on every change (a label renamed too).</summary>
    public abstract class LabelCollection<T> : ObservableCollection<T> where T : LabelBase
    {
        private readonly string _name;
        /// <summary>
        /// True while the constructor adds the saved labels, so loading doesn't write the file it
        /// is reading.
        /// </summary>
        private bool _loading;

        protected LabelCollection(string name, Func<string, T> create)
        {
            _name = name;
            if (File.Exists(FilePath))
            {
                _loading = true;
                foreach (var saved in JsonSerializer.Deserialize<Saved[]>(File.ReadAllText(FilePath)))
                {
                    var label = create(saved.Text);
                    label.ColorCode = saved.ColorCode;
                    Add(label);
                }
                _loading = false;
            }
        }

        public string FilePath => Path.Combine(CommonPaths.Base, "Labels", _name + ".json");

        public void RemoveRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                Remove(item);
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            // NewItems is null for removals and resets. Removing the handler before adding it
            // keeps a label that is added again from getting two handlers and saving twice.
            foreach (T label in e.NewItems ?? Array.Empty<T>())
            {
                label.PropertyChanged -= OnLabelChanged;
                label.PropertyChanged += OnLabelChanged;
            }
            if (!_loading)
            {
                Save();
            }
        }

        /// <summary>A label renamed in the list is saved with it.</summary>
        private void OnLabelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Removed labels keep this handler, so this check stops a change to a label no longer
            // in the list from saving.
            if (Contains((T)sender))
            {
                Save();
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // The whole list is written on every change, as an array of {Text, ColorCode} objects
            // in list order.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this.Select(l => new Saved { Text = l.Text, ColorCode = l.ColorCode }).ToArray()));
        }

        /// <summary>
        /// Only Text and ColorCode are stored; other label properties are not saved.
        /// </summary>
        private class Saved
        {
            public string Text { get; set; }

            public string ColorCode { get; set; }
        }
    }
}
