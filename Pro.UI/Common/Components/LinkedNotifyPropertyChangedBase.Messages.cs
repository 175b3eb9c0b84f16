using System;

namespace Pro.Common.Components
{
    public abstract partial class LinkedNotifyPropertyChangedBase
    {
        /// <summary>Runs the action when the source property changes on a linked object.</summary>
        public void LinkAction(string sourceProperty, Action action, Action onChanged = null)
        {
            LinkProperties(new[] { sourceProperty }, new string[0], action + onChanged);
        }
    }
}
