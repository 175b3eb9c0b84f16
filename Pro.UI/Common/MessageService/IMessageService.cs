using System;

namespace Pro.Common.MessageService
{
    /// <summary>Hands messages from the senders to the subscribers of their type.</summary>
    public interface IMessageService
    {
        void SubscribeToMessage<T>(Action<T> handler);

        void SendMessage<T>(T message);
    }
}
