/*
 * Holds this machine's link group name and members behind IGroupDefinition. Handlers added to
 * CollectionChanged go straight onto the inner observable collection, so Add, Remove and Clear
 * notify them directly. Name changes go through SetValue to raise property change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Pro.Common.Components;

namespace ProPresenter.DO.NetworkLink
{
    public class GroupDefinition : NotifyPropertyChangedBase, IGroupDefinition
    {
        private readonly ObservableCollection<GroupMember> _members = new ObservableCollection<GroupMember>();
        private string _name = string.Empty;

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add => _members.CollectionChanged += value;
            remove => _members.CollectionChanged -= value;
        }

        public string Name
        {
            get => _name;
            // Null is stored as empty, so Name is never null.
            set => SetValue(nameof(Name), ref _name, value ?? string.Empty);
        }

        public void Add(GroupMember member) => _members.Add(member);

        public bool Remove(GroupMember member) => _members.Remove(member);

        public void Clear() => _members.Clear();

        public IEnumerator<GroupMember> GetEnumerator() => _members.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
