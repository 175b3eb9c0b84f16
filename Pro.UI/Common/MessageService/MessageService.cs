/*
 * Keeps a list of handlers for each message type and calls, in subscription order, those stored
 * under exactly the type argument a message is sent with.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.MessageService
{
    public class MessageService : IMessageService
    {
        private readonly Dictionary<Type, List<Delegate>> _handlers = new Dictionary<Type, List<Delegate>>();

        public void SubscribeToMessage<T>(Action<T> handler)
        {
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(typeof(T), out var list))
                {
                    _handlers[typeof(T)] = list = new List<Delegate>();
                }
                // A handler subscribed twice is called twice for each message.
                list.Add(handler);
            }
        }

        public void SendMessage<T>(T message)
        {
            Action<T>[] handlers;
            lock (_handlers)
            {
                // Handlers are copied under the lock and called outside it, so a handler may
                // subscribe or send without deadlock and without changing the list being walked.
                handlers = _handlers.TryGetValue(typeof(T), out var list) ? list.Cast<Action<T>>().ToArray() : new Action<T>[0];
            }
            foreach (var handler in handlers)
            {
                handler(message);
            }
        }
    }
}
