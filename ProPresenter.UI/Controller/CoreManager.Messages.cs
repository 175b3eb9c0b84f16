/*
 * Keeps messages on the core's messages layer and in ActiveMessages. ShowMessage renders a message
 * and adds it once by ID. For messages that clear after a time, it replaces the clear timer with a
 * one-shot one. It also starts one shared one-second tick that re-renders every active message so
 * its tokens stay current. Timer callbacks go through OnMessagesContext to the context captured by
 * the latest ShowMessage. ClearMessage removes a message from the core and the list, and stops the
 * tick once the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Pro.DO.Transitions;
using ProPresenter.DO.Messages;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>
        /// Holds at most one timer per message ID, since StopClearTimer disposes the old one before
        /// a new one is stored.
        /// </summary>
        private readonly Dictionary<Guid, Timer> _messageClearTimers = new Dictionary<Guid, Timer>();
        private TransitionParameters _messagesTransition;
        private SynchronizationContext _messagesContext;
        private Timer _messagesTick;

        /// <summary>The messages on the outputs now.</summary>
        public ObservableCollection<Message> ActiveMessages { get; } = new ObservableCollection<Message>();

        /// <summary>The transition messages come in and go out with.</summary>
        public TransitionParameters MessagesTransition
        {
            get => _messagesTransition;
            set => SetValue(ref _messagesTransition, value, nameof(MessagesTransition));
        }

        /// <summary>
        /// Puts the message, its tokens resolved, on the messages layer (again, if it is there), and
        /// keeps its clock and timer tokens current until it clears.
        /// </summary>
        public void ShowMessage(Message message)
        {
            // Captured on every call so timer callbacks run on this caller's context; a call from
            // a thread without one sets it back to null.
            _messagesContext = SynchronizationContext.Current;
            RenderMessage(message);
            if (!ActiveMessages.Any(m => m.ID == message.ID))
            {
                ActiveMessages.Add(message);
            }
            // Re-showing restarts the countdown: a 10-second message shown again 8 seconds in
            // clears 10 seconds after the second call.
            StopClearTimer(message.ID);
            if (message.ClearType == MessageClearType.AfterTime && message.TimeToRemove.TotalSeconds >= 0.0)
            {
                // Fires once after TimeToRemove with no period; a negative TimeToRemove sets no
                // timer at all.
                _messageClearTimers[message.ID] = new Timer(_ => OnMessagesContext(() => ClearMessage(message)), null, message.TimeToRemove.ToTimeSpan(), Timeout.InfiniteTimeSpan);
            }
            _messagesTick ??= new Timer(_ => OnMessagesContext(UpdateMessages), null, TimeSpan.FromSeconds(1.0), TimeSpan.FromSeconds(1.0));
        }

        public void ClearMessage(Message message)
        {
            var active = ActiveMessages.FirstOrDefault(m => m.ID == message.ID);
            StopClearTimer(message.ID);
            // The core is told to remove it even when the message is not in ActiveMessages.
            ProCore.RemoveMessage(message.ID);
            if (active != null)
            {
                ActiveMessages.Remove(active);
            }
            if (ActiveMessages.Count == 0)
            {
                _messagesTick?.Dispose();
                _messagesTick = null;
            }
        }

        public void ClearMessages()
        {
            // Copied first because ClearMessage removes from ActiveMessages while the loop runs.
            ActiveMessages.ToList().ForEach(ClearMessage);
        }

        private void RenderMessage(Message message)
        {
            // The display text is rebuilt on every call, which is how the tick refreshes token
            // values; without a transition, a null name and zero duration are sent.
            ProCore.SetMessage(message.ID, message.GetDisplayText(), message.SelectedTemplate?.ID ?? Guid.Empty, MessagesTransition?.Name, MessagesTransition?.Duration ?? 0.0);
        }

        /// <summary>Shows the tokens' values of now; clears the messages whose timer has run out.</summary>
        private void UpdateMessages()
        {
            foreach (var message in ActiveMessages.ToList())
            {
                var timerExpired = message.Tokens.OfType<TimerToken>().Any(t => t.IsTimerExpired);
                // An expired timer token clears only AfterTimerExpire messages; any other message
                // just keeps being re-rendered.
                if (message.ClearType == MessageClearType.AfterTimerExpire && timerExpired)
                {
                    ClearMessage(message);
                }
                else
                {
                    RenderMessage(message);
                }
            }
        }

        private void StopClearTimer(Guid id)
        {
            if (_messageClearTimers.TryGetValue(id, out var timer))
            {
                timer.Dispose();
                _messageClearTimers.Remove(id);
            }
        }

        private void OnMessagesContext(Action action)
        {
            if (_messagesContext != null)
            {
                _messagesContext.Post(_ => action(), null);
            }
            else
            {
                lock (ActiveMessages)
                {
                    action();
                }
            }
        }
    }
}
