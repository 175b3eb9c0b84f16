using System.Collections.Generic;
using System.Text.Json.Serialization;
using ProPresenter.DO.NetworkLink;

namespace ProPresenter.DO.Preferences
{
    public partial class Network
    {
        private bool _enableLink;
        private string _localIPAddress;

        /// <summary>Whether this machine takes part in Network Link.</summary>
        public bool EnableLink
        {
            get => _enableLink;
            set => SetValue(nameof(EnableLink), ref _enableLink, value);
        }

        /// <summary>This machine's address, found at start.</summary>
        [JsonIgnore]
        public string LocalIPAddress
        {
            get => _localIPAddress;
            set => SetValue(nameof(LocalIPAddress), ref _localIPAddress, value);
        }

        /// <summary>The name of this machine's link group; empty when in none.</summary>
        public string LinkGroupName { get; set; } = string.Empty;

        /// <summary>The other members of this machine's link group.</summary>
        public List<GroupMember> LinkGroup { get; set; } = new List<GroupMember>();
    }
}
