/*
 * Keeps effects presets loaded from Effects.json and writes the whole list back to that file on
 * each change. The constructor reads the file and locks each preset before adding it. InsertItem
 * and RemoveItem attach and detach handlers, so a property or collection change in any member
 * preset triggers Save, just as adding or removing through the two methods does.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.DO.Effects;

namespace ProPresenter.DO.Effects
{
    /// <summary>The saved effects presets, kept in Effects.json under CommonPaths.Base.</summary>
    public class EffectsPresetCollection : ObservableCollection<EffectsCollection>
    {
        public static string FilePath => Path.Combine(CommonPaths.Base, "Effects.json");

        public EffectsPresetCollection()
        {
            if (File.Exists(FilePath))
            {
                foreach (var data in JsonSerializer.Deserialize<List<EffectsData>>(File.ReadAllText(FilePath)))
                {
                    var preset = EffectsCollection.FromData(data);
                    // The preset is locked before Add, so before the save handlers are attached to
                    // it.
                    preset.Lock();
                    Add(preset);
                }
            }
        }

        public void AddNewEffectsPreset(EffectsCollection preset)
        {
            Add(preset);
            // Save rewrites the file with every preset, not only the one added.
            Save();
        }

        public void RemoveEffectsPreset(EffectsCollection preset)
        {
            Remove(preset);
            Save();
        }

        /// <summary>A preset renamed or saved again is written too.</summary>
        protected override void InsertItem(int index, EffectsCollection item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += OnPresetChanged;
            item.CollectionChanged += OnPresetChanged;
        }

        protected override void RemoveItem(int index)
        {
            // The handlers are detached before the base removal, while this[index] still refers to
            // the outgoing item.
            this[index].PropertyChanged -= OnPresetChanged;
            this[index].CollectionChanged -= OnPresetChanged;
            base.RemoveItem(index);
        }

        private void OnPresetChanged(object sender, EventArgs e) => Save();

        public void Save()
        {
            // Makes sure the base folder exists before the file is written.
            Directory.CreateDirectory(CommonPaths.Base);
            // The file is rewritten in full from each preset's ToData, in list order.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this.Select(p => p.ToData()).ToList()));
        }
    }
}
