using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ProPresenter.DO.NetworkLink
{
    /// <summary>
    /// This machine's link group: its name (empty when in none) and its members, this machine among them.
    /// </summary>
    public interface IGroupDefinition : IEnumerable<GroupMember>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        string Name { get; }
    }
}
