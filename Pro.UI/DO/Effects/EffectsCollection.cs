/*
 * Keeps a media's ordered effects and whether they follow a saved preset. Once Lock is called, the
 * single-effect edits and RemoveAllEffects do nothing, but UpdateEffects still replaces the whole
 * list. Each change to the inner list is forwarded as this object's CollectionChanged and sets
 * HasChanges from whether an ID is set. UpdateEffects clears HasChanges afterwards. ToData and
 * FromData convert to and from the saved record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Pro.Common.Components;

namespace Pro.DO.Effects
{
    /// <summary>An effects collection as saved: its name, its preset's id and the effects.</summary>
    public record EffectsData(string Name, Guid? ID, List<EffectParameters> Effects);

    /// <summary>The effects of a media, in order; a preset is one with a name, locked against edits other than UpdateEffects.</summary>
    public class EffectsCollection : NotifyPropertyChangedBase, IEnumerable<EffectParameters>, INotifyCollectionChanged
    {
        private readonly ObservableCollection<EffectParameters> _effects = new ObservableCollection<EffectParameters>();
        private string _name;
        private Guid? _id;
        private bool _hasChanges;

        public EffectsCollection()
        {
            _effects.CollectionChanged += (s, e) =>
            {
                // Any list change while following a preset marks it changed. With no ID, this sets
                // false, so a change can also clear the mark.
                HasChanges = ID != null;
                // The sender is this collection, not the inner list.
                CollectionChanged?.Invoke(this, e);
            };
        }

        public EffectsCollection(string name)
            : this()
        {
            _name = name;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public string Name
        {
            get => _name;
            set => SetValue(nameof(Name), ref _name, value);
        }

        /// <summary>The preset it is (or follows); null when none.</summary>
        public Guid? ID
        {
            get => _id;
            set => SetValue(nameof(ID), ref _id, value);
        }

        /// <summary>Whether it differs from the preset it follows.</summary>
        public bool HasChanges
        {
            get => _hasChanges;
            set => SetValue(nameof(HasChanges), ref _hasChanges, value);
        }

        public bool IsLocked { get; private set; }

        /// <summary>
        /// There is no unlock: IsLocked only ever goes from false to true.
        /// </summary>
        public void Lock()
        {
            IsLocked = true;
        }

        public void AddEffect(EffectParameters effect)
        {
            if (!IsLocked)
            {
                _effects.Add(effect);
            }
        }

        public void RemoveEffect(EffectParameters effect)
        {
            if (!IsLocked)
            {
                _effects.Remove(effect);
            }
        }

        public void ReplaceEffect(EffectParameters effect, EffectParameters replacement)
        {
            // An effect not in the list gives -1, and then nothing is replaced.
            var index = _effects.IndexOf(effect);
            if (!IsLocked && index >= 0)
            {
                // Raises a Replace change, which also marks HasChanges when an ID is set.
                _effects[index] = replacement;
            }
        }

        public void RemoveAllEffects()
        {
            if (!IsLocked)
            {
                _effects.Clear();
            }
        }

        /// <summary>Takes the effects given in place of its own (a preset too).</summary>
        public void UpdateEffects(IEnumerable<EffectParameters> effects)
        {
            // Copied before the Clear below, so passing this collection itself, or a lazy view of
            // it, still yields its effects.
            var list = effects.ToList();
            _effects.Clear();
            list.ForEach(_effects.Add);
            // Cleared after the adds, because each add sets HasChanges to true when an ID is set.
            HasChanges = false;
        }

        /// <summary>
        /// The list is a new copy, but the effects in it are shared.
        /// </summary>
        public EffectsData ToData() => new EffectsData(Name, ID, _effects.ToList());

        public static EffectsCollection FromData(EffectsData data)
        {
            // The collection comes back unlocked. A null effects list loads as an empty one.
            var effects = new EffectsCollection(data.Name) { ID = data.ID };
            effects.UpdateEffects(data.Effects ?? new List<EffectParameters>());
            return effects;
        }

        public IEnumerator<EffectParameters> GetEnumerator() => _effects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
