/*
 * Adds a SetValue overload where canChange can turn the value away before anything is set, and
 * raiseLinkedValues decides whether OnValueSet runs.
 */
using System;

namespace Pro.Common.Components
{
    public abstract partial class NotifyPropertyChangedBase
    {
        protected bool SetValue<T>(string propertyName, ref T field, T value, Action<T, T> onChanged, Func<T, bool> canChange, bool raiseLinkedValues)
        {
            // A null canChange accepts every value; a rejected value leaves the field untouched
            // and returns false without any notification.
            return (canChange == null || canChange(value)) && SetValue(propertyName, ref field, value, onChanged, raiseLinkedValues);
        }
    }
}
