using System;

namespace Pro.Common.Components
{
    public abstract partial class NotifyPropertyChangedBase
    {
        protected bool SetValue<T>(string propertyName, ref T field, T value, Action onChanged, Func<T, bool> canChange, bool raiseLinkedValues)
        {
            return SetValue(propertyName, ref field, value, (o, n) => onChanged?.Invoke(), canChange, raiseLinkedValues);
        }
    }
}
