/*
 * Keeps this machine's link group with peers that the network layer finds. The constructor
 * describes this machine as a member, restores the saved group from the Network settings and
 * subscribes to invitations and to the two on/off switches. AddConnection and invitations run
 * through Post, so RequestReceived handlers are raised on the captured synchronization context, or
 * on a pool thread when there is none. Connect decides whether to enter the peer's group, join it
 * through its owner, or ask the peer to join a named group. Every change to membership ends in
 * Save, which writes the group to settings, and UpdateStatuses marks each other member Connected
 * or Disconnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using NetworkLinkStandIn;
using Pro.Common.Logging;
using Pro.DO.Application;
using ProPresenter.DO.NetworkLink;
using static ProPresenter.DO.Preferences.Network;

namespace ProPresenter.Controller.NetworkAPI
{
    /// <summary>
    /// The program's Network Link: finds the machines on the network, makes and keeps this machine's
    /// group with them, and keeps the group in the Network preferences.
    /// </summary>
    public class NetworkLinkService : INetworkLinkService
    {
        private readonly LinkNetwork _network;
        private readonly GroupDefinition _group = new GroupDefinition();
        private readonly GroupMember _self;
        /// <summary>
        /// Null when the service is built off a context-bearing thread; AddConnection replaces it
        /// with its caller's context when that caller has one.
        /// </summary>
        private SynchronizationContext _context;

        public event Func<ILinkRequest, ILinkResponse> RequestReceived;

        public NetworkLinkService(LinkNetwork network)
        {
            _network = network;
            _context = SynchronizationContext.Current;
            // The address is looked up only when settings hold none, and it is written back so the
            // self member and later runs use the same value.
            if (string.IsNullOrEmpty(Settings.LocalIPAddress))
            {
                Settings.LocalIPAddress = FindLocalAddress();
            }
            // Falls back to this assembly's version when there is no entry assembly.
            var version = (Assembly.GetEntryAssembly() ?? typeof(NetworkLinkService).Assembly).GetName().Version;
            _self = new GroupMember
            {
                Name = System.Environment.MachineName,
                HostDescription = "ProPresenter " + version,
                OsVersion = System.Environment.OSVersion.VersionString,
                Ip = Settings.LocalIPAddress,
                Port = Settings.NetworkPort,
                Platform = PlatformType.Windows,
                ConnectionStatus = ConnectionStatus.Connected
            };
            // A saved group is restored only when it has a name; Save never stores this machine,
            // so it is added here before the saved members.
            if (!string.IsNullOrEmpty(Settings.LinkGroupName))
            {
                _group.Name = Settings.LinkGroupName;
                _group.Add(_self);
                Settings.LinkGroup.ForEach(_group.Add);
            }
            UpdateStatuses();
            // Invitations are handled through Post, so the user's answer is asked for on the
            // captured context.
            _network.InvitationReceived += peer => Post(() => OnInvitation(peer));
            Settings.PropertyChanged += (s, e) =>
            {
                // Active depends on both switches, so flipping either can change every member's
                // status.
                if (e.PropertyName == nameof(Settings.EnableLink) || e.PropertyName == nameof(Settings.EnableNetwork))
                {
                    UpdateStatuses();
                }
            };
        }

        public IGroupDefinition GroupDefinition => _group;

        public IEnumerable<INetworkEntity> Environment
        {
            get
            {
                // When inactive, nothing is discovered and no statuses are refreshed.
                if (!Active)
                {
                    return Array.Empty<INetworkEntity>();
                }
                UpdateStatuses();
                var peers = _network.Discover().ToList();
                // Other groups are peers with a group name other than ours, grouped by name; the
                // owner is the first peer of each group in discovery order. Example: peers A in
                // "g", B in "g" and C with no group give group "g" (2 members, owner A) and device
                // C.
                var groups = peers.Where(p => p.GroupName != string.Empty && p.GroupName != _group.Name)
                    .GroupBy(p => p.GroupName)
                    .Select(g => new AvailableGroup { Name = g.Key, MemberCount = g.Count(), OwnerIp = g.First().Ip, OwnerPort = g.First().Port });
                var devices = peers.Where(p => p.GroupName == string.Empty)
                    .Select(p => new AvailableDevice { Name = p.Name, Ip = p.Ip, Port = p.Port, Platform = p.Platform });
                return groups.Concat<INetworkEntity>(devices).ToList();
            }
        }

        internal static bool Active => Settings.EnableNetwork && Settings.EnableLink;

        public void AddConnection(string ip, int port, string groupName)
        {
            // The latest caller's context wins, so failure prompts for this call reach that
            // caller's thread.
            _context = SynchronizationContext.Current ?? _context;
            Post(() =>
            {
                try
                {
                    // A null group name is treated like an empty one.
                    var failure = Connect(ip, port, groupName ?? string.Empty);
                    if (failure != null)
                    {
                        RequestReceived?.Invoke(failure);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged and reported to the handlers as an Unknown failure
                    // instead of escaping the posted work.
                    Log.Error(ex);
                    RequestReceived?.Invoke(new AddConnectionFailure { Type = FailureResultType.Unknown });
                }
            });
        }

        public void RemoveConnection(string ip, int port)
        {
            // This machine is never matched, so it cannot be removed as a member.
            var member = _group.FirstOrDefault(m => m != _self && m.Ip == ip && m.Port == port);
            // An empty address leaves the group whether or not a member matched.
            if (string.IsNullOrEmpty(ip))
            {
                Leave();
            }
            else if (member != null)
            {
                var peer = _network.Find(ip, port);
                if (peer != null)
                {
                    // The peer is told to drop its group only if it is still found; the local
                    // member is removed either way.
                    _network.SetGroup(peer, string.Empty);
                }
                _group.Remove(member);
                // With only this machine left the group is dissolved; Leave clears the name before
                // the Save below.
                if (_group.All(m => m == _self))
                {
                    Leave();
                }
                Save();
            }
        }

        private AddConnectionFailure Connect(string ip, int port, string groupName)
        {
            // Checks run in order: a parseable address, a peer answering at it (else Timeout), and
            // the link on at both ends.
            if (!IPAddress.TryParse(ip, out _))
            {
                return Failure(FailureResultType.InvalidIP);
            }
            var peer = _network.Find(ip, port);
            if (peer == null)
            {
                return Failure(FailureResultType.Timeout);
            }
            if (!peer.LinkEnabled || !Active)
            {
                return Failure(FailureResultType.ConnectionNotEnabled, peer.Name);
            }

            // An explicit group name wins; otherwise the request targets this machine's current
            // group.
            var name = groupName != string.Empty ? groupName : _group.Name;
            // The peer is already in the target group, so its members are just taken in again.
            if (peer.GroupName != string.Empty && peer.GroupName == name)
            {
                EnterGroup(name);
                return null;
            }
            // Neither side has a target name but the peer has a group, so this machine joins it.
            if (peer.GroupName != string.Empty && name == string.Empty)
            {
                return JoinGroupOf(peer);
            }
            // Reached when no name was given and the peer sits in a group other than ours; with an
            // explicit name the peer is asked instead.
            if (peer.GroupName != string.Empty && groupName == string.Empty)
            {
                return Failure(FailureResultType.CouldNotJoinGroup, peer.Name, peer.GroupName);
            }
            // Only reached when the peer has no group and none is named, so the user is asked for
            // a name; no answer or an empty one ends quietly with no failure.
            if (name == string.Empty)
            {
                name = (RequestReceived?.Invoke(new GroupNameRequest()) as GroupNameResponse)?.GroupName;
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }
            }

            // Any answer other than Decline or Refuse falls through as acceptance.
            switch (_network.Ask(peer))
            {
                case LinkAnswer.Decline:
                    return Failure(FailureResultType.MemberCanceled, peer.Name, name);
                case LinkAnswer.Refuse:
                    return peer.GroupName == string.Empty
                        ? Failure(FailureResultType.CouldNotJoinMemberToGroup, peer.Name, name)
                        : Failure(FailureResultType.MemberInOtherGroup, peer.Name, peer.GroupName);
            }
            _network.SetGroup(peer, name);
            // Starting a group, or renaming to a new one, adds this machine under that name.
            if (_group.Name != name)
            {
                _group.Name = name;
                _group.Add(_self);
            }
            _group.Add(MemberOf(peer));
            UpdateStatuses();
            Save();
            return null;
        }

        /// <summary>Joins the group of the peer, through the peer that owns it.</summary>
        private AddConnectionFailure JoinGroupOf(LinkPeer peer)
        {
            // Only the first member the network lists for the group, taken as its owner, is asked;
            // reaching any other member fails.
            if (_network.Members(peer.GroupName).First() != peer)
            {
                return Failure(FailureResultType.GroupOwnedByAnotherDevice, peer.Name, peer.GroupName);
            }
            if (_network.Ask(peer) != LinkAnswer.Accept)
            {
                return Failure(FailureResultType.CouldNotJoinGroup, peer.Name, peer.GroupName);
            }
            RequestReceived?.Invoke(new GroupJoinPasswordRequest { GroupName = peer.GroupName });
            EnterGroup(peer.GroupName);
            return null;
        }

        private void OnInvitation(LinkPeer peer)
        {
            // Invitations are ignored when the link is off, when the inviter has no group, or when
            // it is already our group.
            if (!Active || peer.GroupName == string.Empty || peer.GroupName == _group.Name)
            {
                return;
            }
            var response = RequestReceived?.Invoke(new GroupJoinConfirmationRequest { GroupName = peer.GroupName }) as GroupJoinResponse;
            if (response?.DidAccept == true)
            {
                // Accepting leaves the current group before the new group's members are taken in.
                Leave();
                EnterGroup(peer.GroupName);
            }
        }

        /// <summary>Takes the group's members from its machines.</summary>
        private void EnterGroup(string name)
        {
            // The list is rebuilt from scratch: this machine first, then the members the network
            // lists under the name.
            _group.Clear();
            _group.Name = name;
            _group.Add(_self);
            _network.Members(name).Select(MemberOf).ToList().ForEach(_group.Add);
            UpdateStatuses();
            Save();
        }

        private void Leave()
        {
            // Only peers still found are considered; just when exactly one is found is its group
            // cleared. A two-machine group therefore releases the other machine, while larger
            // groups keep their peers grouped.
            var others = _group.Where(m => m != _self).Select(m => _network.Find(m.Ip, m.Port)).Where(p => p != null).ToList();
            if (others.Count == 1)
            {
                _network.SetGroup(others[0], string.Empty);
            }
            _group.Clear();
            _group.Name = string.Empty;
            Save();
        }

        private void Save()
        {
            // Settings hold the name and every member but this machine, which the constructor
            // rebuilds from current values.
            Settings.LinkGroupName = _group.Name;
            Settings.LinkGroup = _group.Where(m => m != _self).ToList();
            Settings.UpdateSettingsFile();
        }

        private void UpdateStatuses()
        {
            foreach (var member in _group.Where(m => m != _self))
            {
                // While inactive there is no lookup and every other member is marked Disconnected.
                var peer = Active ? _network.Find(member.Ip, member.Port) : null;
                // A member counts as connected only when it is found, has the link on and reports
                // our exact group name.
                member.ConnectionStatus = peer != null && peer.LinkEnabled && peer.GroupName == _group.Name
                    ? ConnectionStatus.Connected
                    : ConnectionStatus.Disconnected;
            }
        }

        private void Post(Action action)
        {
            if (_context != null)
            {
                _context.Post(_ => action(), null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(_ => action());
            }
        }

        private static AddConnectionFailure Failure(FailureResultType type, string memberName = null, string groupName = null)
        {
            return new AddConnectionFailure { Type = type, MemberName = memberName, GroupName = groupName };
        }

        /// <summary>
        /// ConnectionStatus stays at its default here; UpdateStatuses sets it afterwards.
        /// </summary>
        private static GroupMember MemberOf(LinkPeer peer)
        {
            return new GroupMember
            {
                Name = peer.Name,
                HostDescription = peer.HostDescription,
                OsVersion = peer.OsVersion,
                Ip = peer.Ip,
                Port = peer.Port,
                Platform = peer.Platform
            };
        }

        /// <summary>
        /// Takes the first IPv4 address of any up, non-loopback interface; with none it returns
        /// 127.0.0.1.
        /// </summary>
        private static string FindLocalAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString()
                ?? IPAddress.Loopback.ToString();
        }
    }
}
