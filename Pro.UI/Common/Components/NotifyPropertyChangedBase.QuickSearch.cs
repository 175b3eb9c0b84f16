using System;

namespace Pro.Common.Components
{
    public abstract partial class NotifyPropertyChangedBase
    {
        /// <summary>Sets the field and, when it changed, raises the property and the other properties named.</summary>
        protected bool SetValue<T>(string propertyName, ref T field, T value, string[] additionalPropertyChanges, Action<T, T> onChanged = null)
        {
            if (!SetValue(propertyName, ref field, value, onChanged))
            {
                return false;
            }
            foreach (var name in additionalPropertyChanges)
            {
                OnPropertyChanged(name);
            }
            return true;
        }
    }
}
