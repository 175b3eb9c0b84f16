using System;

namespace ProPresenter.DO.Notifications
{
    /// <summary>
    /// A message to the linked machines (Network Link): what happened, to what (by ID), and its details as JSON.
    /// </summary>
    public class NetworkNotification
    {
        public NetworkNotification(string command, Guid id, string content)
        {
            Command = command;
            ID = id;
            Content = content;
        }

        public string Command { get; }

        public Guid ID { get; }

        public string Content { get; }
    }
}
