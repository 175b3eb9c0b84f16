/*
 * Sends each published event to registered handlers that are still alive. Handlers are held only
 * by weak references, so one that nothing else references can be collected and drop out. All list
 * access happens under a lock. Publish prunes dead entries and takes a snapshot, then calls the
 * handlers outside the lock, so a handler can add or remove handlers while it is being called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.DO.Events
{
    /// <summary>Hands each application event to every handler still alive (handlers are held weakly).</summary>
    public static class ApplicationEventPublisher
    {
        private static readonly List<WeakReference<IApplicationEventHandler>> Handlers = new List<WeakReference<IApplicationEventHandler>>();

        public static void AddHandler(IApplicationEventHandler handler)
        {
            lock (Handlers)
            {
                Handlers.Add(new WeakReference<IApplicationEventHandler>(handler));
            }
        }

        public static void RemoveHandler(IApplicationEventHandler handler)
        {
            lock (Handlers)
            {
                // Removes every entry for this handler, including duplicates, and prunes dead
                // references in the same pass.
                Handlers.RemoveAll(r => !r.TryGetTarget(out var h) || h == handler);
            }
        }

        public static void Publish(IApplicationEvent @event)
        {
            List<IApplicationEventHandler> alive;
            lock (Handlers)
            {
                Handlers.RemoveAll(r => !r.TryGetTarget(out _));
                alive = Handlers.Select(r => r.TryGetTarget(out var h) ? h : null).Where(h => h != null).ToList();
            }
            // This runs outside the lock, on the caller's thread, in registration order.
            alive.ForEach(h => h.Handle(@event));
        }
    }
}
