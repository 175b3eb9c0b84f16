using System;
using Pro.Common.Components;

namespace ProPresenter.DO.Capture
{
    public class ResiDestination : NotifyPropertyChangedBase, IDestination
    {
        private Guid _group;
        private Guid _profile;

        public DestinationType Type => DestinationType.Resi;

        /// <summary>The Resi destination group the stream goes to.</summary>
        public Guid Group
        {
            get => _group;
            set => SetValue(ref _group, value, nameof(Group));
        }

        /// <summary>The Resi encoder profile the stream uses.</summary>
        public Guid Profile
        {
            get => _profile;
            set => SetValue(ref _profile, value, nameof(Profile));
        }
    }
}
