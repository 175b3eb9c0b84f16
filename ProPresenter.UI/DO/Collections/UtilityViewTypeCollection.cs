using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace ProPresenter.DO.Collections
{
    /// <summary>The utility view's tabs, in the order the user keeps them.</summary>
    public class UtilityViewTypeCollection : ObservableCollection<UtilityViewType>
    {
        public UtilityViewTypeCollection(IEnumerable<UtilityViewType> tabs) : base(tabs)
        {
        }

        /// <summary>Replaces the tabs, with one change notice.</summary>
        public void Reset(IEnumerable<UtilityViewType> tabs)
        {
            Items.Clear();
            foreach (var tab in tabs)
            {
                Items.Add(tab);
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
