/*
 * Maps property names of wrapped objects to this object's properties and actions. LinkProperties
 * records, per source name, the target names to raise and the actions to run. RaiseLinkedValues,
 * either attached as a PropertyChanged handler on a wrapped object or called with a name, raises
 * those targets through OnPropertyChanged and then runs the actions. Links only add, so linking
 * the same pair twice raises the target twice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Pro.Common.Components
{
    /// <summary>
    /// A bindable class whose properties follow the properties of the objects it wraps: a change of a
    /// linked source property, handed to <see cref="RaiseLinkedValues"/>, raises its target properties.
    /// </summary>
    public abstract partial class LinkedNotifyPropertyChangedBase : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Source property name to the target names raised when it changes, in link order, with
        /// duplicates kept.
        /// </summary>
        private readonly Dictionary<string, List<string>> _links = new Dictionary<string, List<string>>();
        /// <summary>
        /// Source property name to the actions run after its targets are raised.
        /// </summary>
        private readonly Dictionary<string, List<Action>> _callbacks = new Dictionary<string, List<Action>>();

        public void LinkProperties(string sourceProperty, string targetProperty, Action onChanged = null)
        {
            LinkProperties(new[] { sourceProperty }, new[] { targetProperty }, onChanged);
        }

        public void LinkProperties(string sourceProperty, string[] targetProperties, Action onChanged = null)
        {
            LinkProperties(new[] { sourceProperty }, targetProperties, onChanged);
        }

        public void LinkProperties(string[] sourceProperties, string targetProperty, Action onChanged = null)
        {
            LinkProperties(sourceProperties, new[] { targetProperty }, onChanged);
        }

        public void LinkProperties(string[] sourceProperties, string[] targetProperties, Action onChanged = null)
        {
            // Every source gets all targets; an action given with several sources is stored under
            // each, so it runs once for each of those sources that changes.
            foreach (var source in sourceProperties)
            {
                if (!_links.TryGetValue(source, out var targets))
                {
                    _links[source] = targets = new List<string>();
                }
                targets.AddRange(targetProperties);
                // A null action adds targets only.
                if (onChanged != null)
                {
                    if (!_callbacks.TryGetValue(source, out var callbacks))
                    {
                        _callbacks[source] = callbacks = new List<Action>();
                    }
                    callbacks.Add(onChanged);
                }
            }
        }

        /// <summary>Raises the properties linked to the property that changed on a source object.</summary>
        public void RaiseLinkedValues(object sender, PropertyChangedEventArgs e)
        {
            RaiseLinkedValues(e.PropertyName);
        }

        public void RaiseLinkedValues(string sourceProperty)
        {
            // A null name, which PropertyChanged uses to mean all properties, matches no link.
            if (sourceProperty != null && _links.TryGetValue(sourceProperty, out var targets))
            {
                // Copied, so a handler that adds links while the targets are raised does not break
                // the loop.
                foreach (var target in targets.ToArray())
                {
                    OnPropertyChanged(target);
                }
            }
            if (sourceProperty != null && _callbacks.TryGetValue(sourceProperty, out var callbacks))
            {
                // Actions run after all the targets are raised, also from a copy.
                foreach (var callback in callbacks.ToArray())
                {
                    callback();
                }
            }
        }
    }
}
