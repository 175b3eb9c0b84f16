/*
 * Describes one machine in this machine's link group as a bindable object. Every setter goes
 * through SetValue, so views bound to it can follow edits to its name, host description, OS
 * version, address, port and platform. These descriptive properties are serialized as JSON with
 * the member; its connection status is not.
 */
using System.Text.Json.Serialization;
using Pro.Common.Components;
using Pro.DO.Application;

namespace ProPresenter.DO.NetworkLink
{
    /// <summary>
    /// A ProPresenter machine of this machine's link group.
    /// </summary>
    public class GroupMember : NotifyPropertyChangedBase
    {
        private string _name;
        private string _hostDescription;
        private string _osVersion;
        private string _ip;
        private int _port;
        private PlatformType _platform;
        private ConnectionStatus _connectionStatus;

        public string Name
        {
            get => _name;
            set => SetValue(nameof(Name), ref _name, value);
        }

        /// <summary>The program and version the member runs.</summary>
        public string HostDescription
        {
            get => _hostDescription;
            set => SetValue(nameof(HostDescription), ref _hostDescription, value);
        }

        public string OsVersion
        {
            get => _osVersion;
            set => SetValue(nameof(OsVersion), ref _osVersion, value);
        }

        public string Ip
        {
            get => _ip;
            set => SetValue(nameof(Ip), ref _ip, value);
        }

        public int Port
        {
            get => _port;
            set => SetValue(nameof(Port), ref _port, value);
        }

        public PlatformType Platform
        {
            get => _platform;
            set => SetValue(nameof(Platform), ref _platform, value);
        }

        /// <summary>
        /// Kept out of JSON because it describes the live link. A member read back starts at the
        /// enum's zero value, Disconnected.
        /// </summary>
        [JsonIgnore]
        public ConnectionStatus ConnectionStatus
        {
            get => _connectionStatus;
            set => SetValue(nameof(ConnectionStatus), ref _connectionStatus, value);
        }
    }
}
