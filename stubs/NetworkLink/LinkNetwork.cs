// Stand-in for the other ProPresenter machines on the network (Network Link peers). Each peer is a
// record on this machine that answers as that machine would; nothing is sent over a network. The
// program reads the peers from <CommonPaths.Base>/NetworkLink/Peers.json, tests build their own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.DO.Application;
using ProPresenter.DO;

namespace NetworkLinkStandIn
{
    /// <summary>How a machine answers when asked to come into a group or to let this machine into its own.</summary>
    public enum LinkAnswer
    {
        Accept,
        Decline,
        Refuse,
        Fail
    }

    public class LinkPeer
    {
        public string Name { get; set; }

        public string Ip { get; set; }

        public int Port { get; set; } = 52273;

        public string HostDescription { get; set; } = "ProPresenter 7";

        public string OsVersion { get; set; }

        public PlatformType Platform { get; set; }

        /// <summary>False: the machine is off the network and answers nothing.</summary>
        public bool Responds { get; set; } = true;

        public bool LinkEnabled { get; set; } = true;

        public string GroupName { get; set; } = string.Empty;

        public LinkAnswer Answer { get; set; }
    }

    public class LinkNetwork
    {
        /// <summary>The peers in their network order: the first of a group is its owner.</summary>
        public List<LinkPeer> Peers { get; set; } = new List<LinkPeer>();

        /// <summary>A peer invites this machine into its group.</summary>
        public event Action<LinkPeer> InvitationReceived;

        public static string FilePath => Path.Combine(CommonPaths.Base, "NetworkLink", "Peers.json");

        /// <summary>The network the program sees: the peers of <see cref="FilePath"/>, none without it.</summary>
        public static LinkNetwork Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<LinkNetwork>(File.ReadAllText(FilePath)) : new LinkNetwork();
        }

        /// <summary>The machines that answer the discovery broadcast with the link on.</summary>
        public IEnumerable<LinkPeer> Discover() => Peers.Where(p => p.Responds && p.LinkEnabled).ToList();

        /// <summary>The machine answering at the address, or null when none does.</summary>
        public LinkPeer Find(string ip, int port) => Peers.FirstOrDefault(p => p.Responds && p.Ip == ip && p.Port == port);

        /// <summary>The members of a group as its machines know them.</summary>
        public IEnumerable<LinkPeer> Members(string groupName) => Peers.Where(p => p.GroupName == groupName).ToList();

        public LinkAnswer Ask(LinkPeer peer)
        {
            return peer.Answer == LinkAnswer.Fail ? throw new IOException(peer.Name + " closed the connection") : peer.Answer;
        }

        /// <summary>The machine joins the group, or leaves its group for none (empty name); the peers are written back to <see cref="FilePath"/>.</summary>
        public void SetGroup(LinkPeer peer, string groupName)
        {
            peer.GroupName = groupName ?? string.Empty;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this));
        }

        public void Invite(LinkPeer from) => InvitationReceived?.Invoke(from);
    }
}
