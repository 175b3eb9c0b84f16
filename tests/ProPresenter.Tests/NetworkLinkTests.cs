/*
 * Tests NetworkLinkVM over a NetworkLinkService built on an in-memory LinkNetwork whose LinkPeer
 * objects answer link requests as each test scripts them. Build writes the network settings and
 * installs a queueing SynchronizationContext. As a result, any work the view model posts waits
 * until the test calls Run, and each step of a connection can be checked in a fixed order. The
 * User prompt answers each dialog from queued entries and flags and appends a short text for each
 * dialog to Log, so tests assert the exact sequence of dialogs. A typical connect takes one queued
 * address, shows the pending dialog, and on Run either joins or creates a group or shows an error
 * and then a retry prompt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NetworkLinkStandIn;
using Pro.DO.Application;
using ProPresenter.Controller.NetworkAPI;
using ProPresenter.DO;
using ProPresenter.DO.NetworkLink;
using ProPresenter.DO.Preferences;
using ProPresenter.ViewModels;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>
    /// NetworkLinkVM as NetworkPreferenceVM gets it, over the program's link service and the peers stand-in.
    /// Its own prompt shows WPF dialogs, so a user stand-in answers them here.
    /// </summary>
    public class NetworkLinkTests
    {
        /// <summary>
        /// One context serves every Build in a test, so work posted by any view model made here
        /// waits for the same Run.
        /// </summary>
        private readonly QueueContext _context = new QueueContext();
        private readonly User _user = new User();
        /// <summary>
        /// Each Build replaces this, so tests change peers on the network the current view model
        /// uses.
        /// </summary>
        private LinkNetwork _network;

        public NetworkLinkTests()
        {
            // Settings and link data written by the tests go under a new folder named with a fresh
            // GUID.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "ProPresenterTests-NetworkLink-" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void TurningTheLinkOffHidesTheNetwork()
        {
            var vm = Build("", Peer("Mac", "127.0.0.2"));
            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.Enabled = false;
            // Turning the link off is written through to the shared network settings at once.
            Assert.False(Network.Settings.EnableLink);
            Assert.Contains(nameof(vm.Enabled), changed);
            // With the link off no devices are listed, and turning it back on lists Mac again.
            Assert.Empty(vm.Devices);

            vm.Enabled = true;
            Assert.Equal("Mac", Assert.Single(vm.Devices).Name);
        }

        [Fact]
        public void EnvironmentShowsGroupsAndDevicesAndRefreshes()
        {
            var vm = Build("", Peer("Mac", "127.0.0.2"), Peer("Owner", "127.0.0.3", "Stage"), Peer("Booth", "127.0.0.4", "Stage"));
            // Peers that share the group "Stage" show as one group and not as devices, so only the
            // ungrouped Mac is a device.
            Assert.Equal("Stage", Assert.Single(vm.Groups).Name);
            Assert.Equal("Mac", Assert.Single(vm.Devices).Name);

            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            _network.Peers.Add(Peer("Laptop", "127.0.0.5"));
            // A peer added to the network is not seen until the refresh, which raises Devices; the
            // list keeps the peers' order.
            vm.RefreshEnvironmentCommand.Execute(null);
            Assert.Contains(nameof(vm.Devices), changed);
            Assert.Equal(new[] { "Mac", "Laptop" }, vm.Devices.Select(d => d.Name));
        }

        [Theory]
        [InlineData(null, 52273, false)]
        [InlineData("127.0.0.2", null, false)]
        [InlineData("127.0.0.2", 52273, true)]
        public void AddConnectionContinuesOnlyWithAddressAndPort(string ip, int? port, bool canContinue)
        {
            var dialog = new AddConnectionVM();
            dialog.Ip = ip;
            dialog.Port = port;
            // Continue is allowed only when both an address and a port are set; a null in either
            // one disables it.
            Assert.Equal(canContinue, dialog.ContinueCommand.CanExecute(null));
        }

        [Fact]
        public void ConnectAsksForGroupNameAndTheAnswerCreatesTheGroup()
        {
            var vm = Build("", Peer("Mac", "127.0.0.2"));
            _user.Entries.Enqueue((true, "127.0.0.2", 52273));
            _user.GroupName = "Stage";

            vm.ConnectCommand.Execute(null);
            // Execute returns with the pending dialog up, and the outcome waits in the queue until
            // Run.
            Assert.True(_user.Pending);
            _context.Run();

            Assert.Equal("Stage", vm.GroupName);
            Assert.Equal(("Mac", ConnectionStatus.Connected), (Assert.Single(vm.GroupMembers).Name, vm.GroupMembers.Single().Status));
            // Creating the group also sets the peer's GroupName and the saved LinkGroupName.
            Assert.Equal("Stage", _network.Peers[0].GroupName);
            Assert.Equal("Stage", Network.Settings.LinkGroupName);

            // After a restart the machines still know their group.
            NetworkLinkVM.AssignService(new NetworkLinkService(LinkNetwork.Load()));
            // A new service made from LinkNetwork.Load and a new view model still show Mac as
            // connected.
            Assert.Equal(ConnectionStatus.Connected, Assert.Single(new NetworkLinkVM(_user).GroupMembers).Status);
        }

        [Theory]
        [InlineData("bad", true, "", false, LinkAnswer.Accept, "invalid ip")]
        [InlineData("127.0.0.9", true, "", false, LinkAnswer.Accept, "timeout 127.0.0.9:52273")]
        [InlineData("127.0.0.2", false, "", false, LinkAnswer.Accept, "disabled 127.0.0.2")]
        [InlineData("127.0.0.2", true, "", false, LinkAnswer.Fail, "unexpected 127.0.0.2:52273")]
        [InlineData("127.0.0.2", true, "", false, LinkAnswer.Refuse, "could not add Mac")]
        [InlineData("127.0.0.2", true, "G", true, LinkAnswer.Accept, "owned Mac G")]
        [InlineData("127.0.0.2", true, "G", false, LinkAnswer.Refuse, "could not join G")]
        public void EachFailureShowsItsMessage(string ip, bool linkOn, string group, bool ownerFirst, LinkAnswer answer, string message)
        {
            var mac = Peer("Mac", "127.0.0.2", group, answer);
            mac.LinkEnabled = linkOn;
            var vm = ownerFirst ? Build("", Peer("Owner", "127.0.0.3", group), mac) : Build("", mac);
            _user.GroupName = "New";

            Connect(vm, ip);

            // Every failure ends in the retry prompt, which returns false, so the flow stops after
            // one message and that prompt.
            Assert.Equal(new[] { message, $"again {ip}:52273" }, _user.Log.Where(e => e != "pending"));
            Assert.False(_user.Pending);
            Assert.Empty(vm.GroupMembers);
        }

        [Fact]
        public void FailuresInAGroupShowTheirMessageOrNone()
        {
            // This machine is already in "Mine" with Win. Mac refuses from another group, and Pc
            // declines.
            var vm = Build("Mine", Peer("Win", "127.0.0.4", "Mine"), Peer("Mac", "127.0.0.2", "Other", LinkAnswer.Refuse), Peer("Pc", "127.0.0.5", "", LinkAnswer.Decline));
            _user.RetriesJoin = true;
            Connect(vm, "127.0.0.2");
            // Because RetriesJoin makes the could-not-join dialog return true, the
            // already-in-group message follows it before the retry prompt.
            Assert.Equal(new[] { "pending", "could not join Other", "in other group Mac Other", "again 127.0.0.2:52273" }, _user.Log);

            _user.Log.Clear();
            Connect(vm, "127.0.0.5");
            // A decline shows no error at all and leaves Win as the only member.
            Assert.Equal(new[] { "pending" }, _user.Log);
            Assert.Equal("Win", Assert.Single(vm.GroupMembers).Name);
        }

        [Fact]
        public void JoiningAfterAnInvitationIsConfirmedFirst()
        {
            var vm = Build("", Peer("Mac", "127.0.0.2", "Stage"));
            _user.Confirms = false;
            _network.Invite(_network.Peers[0]);
            // Declining the join confirmation leaves this machine with no group name.
            _context.Run();
            Assert.Equal(string.Empty, vm.GroupName);

            _user.Confirms = true;
            _network.Invite(_network.Peers[0]);
            _context.Run();
            Assert.Equal(new[] { "join? Stage", "join? Stage", "pending" }, _user.Log);
            Assert.Equal("Stage", vm.GroupName);
            Assert.Equal("Mac", Assert.Single(vm.GroupMembers).Name);
        }

        [Fact]
        public void MemberListLeavesOutThisMachineAndShowsEachMember()
        {
            var owner = Peer("Mac", "127.0.0.2", "Stage");
            owner.Port = 1025;
            var away = Peer("Win", "127.0.0.3", "Stage");
            away.Responds = false;
            var vm = Build("", owner, away);

            var group = Assert.Single(vm.Groups);
            vm.ConnectToCommand.Execute(group);
            // Joining through a group entry posts its work like ConnectCommand does, so Run
            // finishes it.
            _context.Run();

            Assert.Equal(2, vm.GroupMembers.Count());
            var mac = vm.GroupMembers.First();
            // Port is listed as text ("1025"), and the other fields come from the Peer defaults.
            Assert.Equal(("Mac", "ProPresenter 7.9", "127.0.0.2", "1025", ConnectionStatus.Connected, PlatformType.MacOS),
                (mac.Name, mac.Version, mac.Ip, mac.Port, mac.Status, mac.Platform));
            // A peer set not to respond is still listed, but as Disconnected.
            Assert.Equal(ConnectionStatus.Disconnected, vm.GroupMembers.Last().Status);
            // ConnectTo is disabled for the group this machine has just joined.
            Assert.False(vm.ConnectToCommand.CanExecute(group));
        }

        [Fact]
        public void RemovingAndLeavingAreConfirmedAndLeavingEmptiesTheMemberList()
        {
            var vm = Build("Stage", Peer("Mac", "127.0.0.2", "Stage"), Peer("Win", "127.0.0.3", "Stage"));
            vm.SelectedMember = vm.GroupMembers.First();
            _user.Confirms = false;
            vm.RemoveMemberCommand.Execute(null);
            // A declined removal leaves both members in place.
            Assert.Equal(2, vm.GroupMembers.Count());

            _user.Confirms = true;
            vm.RemoveMemberCommand.Execute(null);
            Assert.Equal("Win", Assert.Single(vm.GroupMembers).Name);
            // A confirmed removal also clears the removed peer's own group name.
            Assert.Equal(string.Empty, _network.Peers[0].GroupName);

            vm.LeaveGroupCommand.Execute(null);
            Assert.Empty(vm.GroupMembers);
            Assert.Equal(string.Empty, vm.GroupName);
            // Leaving the group clears the saved group members as well as the view.
            Assert.Empty(Network.Settings.LinkGroup);
            Assert.Equal(new[] { "remove? Mac Stage", "remove? Mac Stage", "leave? Stage" }, _user.Log);
        }

        private NetworkLinkVM Build(string group, params LinkPeer[] peers)
        {
            // The queue context goes on the current thread first, so continuations posted while
            // the view model works wait for Run.
            SynchronizationContext.SetSynchronizationContext(_context);
            Network.Settings.EnableNetwork = true;
            Network.Settings.EnableLink = true;
            Network.Settings.LinkGroupName = group;
            // The saved group lists only peers whose GroupName matches a non-empty group, so Build
            // with "" starts this machine outside any group.
            Network.Settings.LinkGroup = peers.Where(p => group != "" && p.GroupName == group)
                .Select(p => new GroupMember { Name = p.Name, Ip = p.Ip, Port = p.Port }).ToList();
            _network = new LinkNetwork { Peers = peers.ToList() };
            // The service is assigned statically before the view model is made, so the new
            // NetworkLinkVM is built over this test's network.
            NetworkLinkVM.AssignService(new NetworkLinkService(_network));
            return new NetworkLinkVM(_user);
        }

        private void Connect(NetworkLinkVM vm, string ip)
        {
            // Queues a successful entry on port 52273 for AddConnection, runs the command and then
            // drains the posted work.
            _user.Entries.Enqueue((true, ip, 52273));
            vm.ConnectCommand.Execute(null);
            _context.Run();
        }

        private static LinkPeer Peer(string name, string ip, string group = "", LinkAnswer answer = LinkAnswer.Accept)
        {
            // Defaults to no group and Accept, with the description and platform that
            // MemberListLeavesOutThisMachineAndShowsEachMember asserts.
            return new LinkPeer { Name = name, Ip = ip, GroupName = group, Answer = answer, HostDescription = "ProPresenter 7.9", Platform = PlatformType.MacOS };
        }

        private class QueueContext : SynchronizationContext
        {
            private readonly Queue<Action> _work = new Queue<Action>();

            /// <summary>
            /// Post only queues the callback, so nothing posted runs until Run.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => _work.Enqueue(() => d(state));

            public void Run()
            {
                // The loop also runs work posted during Run, until the queue is empty, all on the
                // test thread.
                while (_work.Count > 0)
                {
                    _work.Dequeue()();
                }
            }
        }

        /// <summary>Answers the link dialogs as a user would, and notes what they showed.</summary>
        private class User : INetworkLinkPrompt
        {
            public readonly List<string> Log = new List<string>();
            /// <summary>
            /// Each entry is the result AddConnection returns: success flag, address and port.
            /// </summary>
            public readonly Queue<(bool, string, int)> Entries = new Queue<(bool, string, int)>();
            public string GroupName;
            public bool Confirms = true;
            public bool RetriesJoin;
            public bool Pending;

            /// <summary>
            /// Dequeues the next scripted entry, and throws if a test queued none.
            /// </summary>
            public (bool Success, string IpAddress, int Port) AddConnection() => Entries.Dequeue();

            /// <summary>
            /// The retry prompt is logged and declined, which ends a failed connect after one
            /// attempt.
            /// </summary>
            public (bool Success, string IpAddress, int Port) AddConnection(string ipAddress, int port)
            {
                Log.Add($"again {ipAddress}:{port}");
                return (false, ipAddress, port);
            }

            public void ShowPending(string message)
            {
                Pending = true;
                Log.Add("pending");
            }

            public void HidePending() => Pending = false;

            public bool CreateGroup(out string name)
            {
                name = GroupName;
                // A null GroupName makes CreateGroup report that the user cancelled.
                return name != null;
            }

            public bool GroupJoinConfirm(string name) => Note("join? " + name, Confirms);

            public void ShowUnexpectedError(string ip, int port) => Log.Add($"unexpected {ip}:{port}");

            public void ShowTimeoutError(string ip, int port) => Log.Add($"timeout {ip}:{port}");

            public void ShowLinkDisabledError(string memberName) => Log.Add("disabled " + memberName);

            public void ShowInOtherGroupError(string memberName, string groupName) => Log.Add($"owned {memberName} {groupName}");

            public void ShowInvalidIpError() => Log.Add("invalid ip");

            public void ShowAlreadyInGroupError(string memberName, string groupName) => Log.Add($"in other group {memberName} {groupName}");

            public void ShowCouldNotAddMemberError(string memberName) => Log.Add("could not add " + memberName);

            public bool ShowCouldNotJoinGroupError(string groupName) => Note("could not join " + groupName, RetriesJoin);

            public bool RemoveConnection(string memberName, string groupName) => Note($"remove? {memberName} {groupName}", Confirms);

            public bool LeaveGroup(string name) => Note("leave? " + name, Confirms);

            /// <summary>
            /// Logs what the dialog showed and returns the scripted answer, so the log keeps the
            /// order in which the dialogs were asked.
            /// </summary>
            private bool Note(string entry, bool answer)
            {
                Log.Add(entry);
                return answer;
            }
        }
    }
}
