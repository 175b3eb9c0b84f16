using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Pro.UI.InputActions
{
    /// <summary>A named group of input actions, as the menus and the key mapping list them.</summary>
    public abstract class InputActionGroupBase : ObservableCollection<InputAction>
    {
        protected InputActionGroupBase(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Label => Name;

        /// <summary>Adds an action under this group's name and returns it.</summary>
        protected InputAction Create(string label, VirtualKey key = VirtualKey.None, KeyModifiers modifiers = KeyModifiers.None)
        {
            var action = new InputAction($"{Name}/{label}", key == VirtualKey.None ? null : new VirtualKeyGesture(key, modifiers));
            Add(action);
            return action;
        }

        /// <summary>
        /// Keeps one action per item, in the items' order, as items come, go or are renamed: a renamed item's action is
        /// made again under its new name and keeps its shortcut.
        /// </summary>
        protected void Follow<T>(INotifyCollectionChanged source, Func<IEnumerable<T>> items, Func<T, string> nameOf, Func<T, InputAction> create)
        {
            var made = new Dictionary<T, InputAction>();
            void OnItemChanged(object sender, PropertyChangedEventArgs e) => Sync();
            void Sync()
            {
                var list = items().ToList();
                foreach (var gone in made.Keys.Except(list).ToList())
                {
                    if (gone is INotifyPropertyChanged item)
                    {
                        item.PropertyChanged -= OnItemChanged;
                    }
                    Remove(made[gone]);
                    made.Remove(gone);
                }
                for (var i = 0; i < list.Count; i++)
                {
                    made.TryGetValue(list[i], out var old);
                    if (old != null && old.AccessPath == $"{Name}/{nameOf(list[i])}")
                    {
                        if (IndexOf(old) != i)
                        {
                            Move(IndexOf(old), i);
                        }
                        continue;
                    }
                    var action = made[list[i]] = create(list[i]);
                    if (old == null && list[i] is INotifyPropertyChanged item)
                    {
                        item.PropertyChanged += OnItemChanged;
                    }
                    Remove(old);
                    Insert(i, action);
                    if (old != null)
                    {
                        action.KeyboardGesture = old.KeyboardGesture;
                    }
                }
            }
            source.CollectionChanged += (s, e) => Sync();
            Sync();
        }
    }
}
