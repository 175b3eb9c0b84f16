/*
 * Lets a setter pass a callback without parameters; the calling member's name becomes the property
 * name, and the old and new values are dropped.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pro.Common.Components
{
    public abstract partial class NotifyPropertyChangedBase
    {
        protected bool SetValue<T>(ref T field, T value, Action onChanged, [CallerMemberName] string propertyName = null)
        {
            return SetValue(propertyName, ref field, value, (o, n) => onChanged?.Invoke());
        }
    }
}
