using System;

namespace Pro.Common.Components
{
    public abstract partial class LinkedNotifyPropertyChangedBase
    {
        /// <summary>Runs the action when any of the source properties changes on a linked object.</summary>
        public void LinkAction(string[] sourceProperties, Action action)
        {
            LinkProperties(sourceProperties, new string[0], action);
        }
    }
}
