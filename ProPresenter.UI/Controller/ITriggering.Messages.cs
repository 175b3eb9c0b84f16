/*
 * Declares showing a message and clearing one message or every message.
 */
using ProPresenter.DO.Messages;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        void TriggerMessage(Message message);

        void ClearMessage(Message message);

        void ClearMessages();
    }
}
