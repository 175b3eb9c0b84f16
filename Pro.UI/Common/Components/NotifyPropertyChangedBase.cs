/*
 * Raises PropertyChanged for bindable classes; every SetValue overload here ends in the core one,
 * which compares, stores, notifies, runs OnValueSet and then the change callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Pro.Common.Components
{
    /// <summary>
    /// Base of bindable classes: raises PropertyChanged and sets backing fields.
    /// </summary>
    public abstract partial class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With CallerMemberName, a call from inside a property raises that property without a
        /// string.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and does nothing when EqualityComparer&lt;T&gt;.Default finds the values
        /// equal; otherwise it returns true after all notifications and the callback.
        /// </summary>
        protected bool SetValue<T>(string propertyName, ref T field, T value, Action<T, T> onChanged = null, bool raiseLinkedValues = true, params string[] linkedProperties)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            // Kept before the store so that onChanged still gets the previous value.
            var oldValue = field;
            field = value;
            // Raised after the store, so handlers that read the property see the new value.
            OnPropertyChanged(propertyName);
            // Each linked name is raised after the property itself, in the order given.
            foreach (var linkedProperty in linkedProperties)
            {
                OnPropertyChanged(linkedProperty);
            }
            // Passing false skips the OnValueSet hook but still raises every notification.
            if (raiseLinkedValues)
            {
                OnValueSet(propertyName);
            }
            // The callback runs last; for example, setting 3 over 5 calls onChanged(5, 3).
            onChanged?.Invoke(oldValue, value);
            return true;
        }

        /// <summary>
        /// A null canChange allows any value; a rejected value returns false and is never stored.
        /// </summary>
        protected bool SetValue<T>(string propertyName, ref T field, T value, Action<T, T> onChanged, Func<T, bool> canChange)
        {
            return (canChange == null || canChange(value)) && SetValue(propertyName, ref field, value, onChanged);
        }

        protected bool SetValue<T>(ref T field, T value, string propertyName, Action<T, T> onChanged = null)
        {
            return SetValue(propertyName, ref field, value, onChanged);
        }

        protected bool SetValue<T>(ref T field, T value, string propertyName, Action onChanged)
        {
            // The old and new values are ignored, and onChanged must not be null.
            return SetValue(propertyName, ref field, value, (o, n) => onChanged());
        }

        /// <summary>
        /// The property name defaults to the calling member.
        /// </summary>
        protected bool SetValue<T>(ref T field, T value, Action<T, T> onChanged, [CallerMemberName] string propertyName = null)
        {
            return SetValue(propertyName, ref field, value, onChanged);
        }

        /// <summary>Called after a property was set through SetValue.</summary>
        protected virtual void OnValueSet(string propertyName)
        {
        }
    }
}
